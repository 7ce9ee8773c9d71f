/*
 * Converts a legacy block-trend operation into a block-trend operator token naming the target
 * object, the channels it affects and the clear/draw mode. Channel names are read from the
 * BlockTrend element on the panel's Canvas, or on its Grid when there is no Canvas, whose Name
 * matches the target. They are read in document order, so a channel's position in that list is its
 * one-based id.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.LanreLix.Common;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;

namespace Bellero.LanreLix.Classes.V30.TOA.Operations
{
    internal class BlockTrendOperation : BaseOperation, IMigrateOperation
    {
        public TokenNode Migrate(XPathNavigator operationNavigator, ITokenCreateInformation tokenCreateInformation, out TokenNode conditionalToken)
        {
            MigrateInterlock(operationNavigator, tokenCreateInformation, out conditionalToken);

            var result = TokenFactory.Create(TokenTypes.BlockTrendOperator, tokenCreateInformation);
            var blockTrendToken = (BlockTrendOperatorToken)result.Token;

            // The target name is used twice: as the selected object and as the key in the channel
            // lookup XPath below.
            string blockTrendName = Utility.ExtractGraphicalObjectName(operationNavigator.SelectNode("{Target}").Value);
            blockTrendToken.SelectedObjectName = blockTrendName;

            // We will lookup the Channel Names
            var channelsName = (operationNavigator.SelectSingleNode("/SoImagine/Services/Panel/Canvas") ?? operationNavigator.SelectSingleNode("/SoImagine/Services/Panel/Grid")).SelectSingleNode("BlockTrend[Property[@ID='Name']='" + blockTrendName + "']").Select("Property[@ID='Channels']/Channels/Channel/Property[@ID='Name']").Cast<XPathNavigator>().Select(x => x.Value).ToArray();

            // For example, with channels A and B, "AllChannel" gives "All Channels,A,B".
            if (operationNavigator.GetStringValueFromProperty("BlockTrendField") == "AllChannel")
            {
                blockTrendToken.SelectedChannels = "All Channels," + string.Join(",", channelsName);
            }
            else
            {
                string connectedChannels = string.Empty;
                // Any other field is a '|'-separated list of one-based channel ids. With names [A,
                // B, C], "1|3" builds "A,C,", which is trimmed to "A,C" below. A non-numeric id
                // makes int.Parse throw, and an id of 0 or one above the count is outside the
                // array.
                foreach (string connected in operationNavigator.GetStringValueFromProperty("BlockTrendField").Split(new char[] { '|' }))
                {
                    int channelId = int.Parse(connected);
                    connectedChannels = connectedChannels + channelsName[channelId - 1] + ",";
                }

                blockTrendToken.SelectedChannels = connectedChannels.TrimEnd(new char[] { ',' });
            }


            // Only "0", "1" and "2", after trimming, set an operation. Any other value leaves
            // SelectedOperation as the factory created it.
            switch (operationNavigator.GetStringValueFromProperty("Operation").Trim())
            {
                case "0":
                    blockTrendToken.SelectedOperation = BlockTrendOperations.ClearDraw;
                    break;
                case "1":
                    blockTrendToken.SelectedOperation = BlockTrendOperations.Clear;
                    break;
                case "2":
                    blockTrendToken.SelectedOperation = BlockTrendOperations.Draw;
                    break;
            }

            return result;
        }
    }
}
