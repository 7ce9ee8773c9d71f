/*
 * Converts a symbol source into the fixed destination format "EX003" through the
 * JaldeMex.SymbolSharing library and reports progress and errors on the console. Convert selects
 * the source format on a link factory, points its connection at the input file and builds the
 * source link. It then creates a destination link for the output file, clones the source into it
 * and publishes it. DoEvents runs between these steps, and SourceFormat, InputFileName and
 * OutputFileName must be set before Convert is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;

using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;
using System.Security.Permissions;

namespace SymbolsConverter
{
    internal class Converter
    {
        /// <summary>
        /// Destination format ID: it is looked up among the supported formats and used to create
        /// the destination link, and Convert returns false if it is not installed.
        /// </summary>
        private string _DestinationFormatID = "EX003";
        internal string SourceFormat { get; set; }
        internal string InputFileName { get; set; }
        internal string OutputFileName { get; set; }

        internal bool Convert()
        {
            // Cleared when the source reports data errors or publishing fails; those paths still
            // run to the end, while the early returns below return false directly.
            bool success = true;

            SymbolsSharingManager.OnError += SymbolsSharingManager_OnError;

            // Created a new link object
            LinkFactory outLink = SymbolsSharingManager.GetNewLinkFactory();
            outLink.SelectLinkFormat(this.SourceFormat);
            // The factory must report that a connection needs defining before the input file can
            // be set as its identifier; otherwise the source format is treated as unusable.
            if (!outLink.NeedToDefineConnection)
            {
                Console.WriteLine("Error : Can't access Source format");
                return false;
            }
            outLink.Connection.IdentifierName = this.InputFileName;

            if (!outLink.ReadyToAccessSymbols)
            {
                Console.WriteLine("Error : Can't open Symbol source. Source not existing or not accessible of connection parameter missing");
                return false;
            }

            // Creates the source link
            ISymbolsLink SourceLink = outLink.CreatesTheLink(null, null);

            // Source data errors are listed but do not stop the conversion: the destination is
            // still written, and Convert returns false at the end.
            if (SourceLink.DataErrors.Count > 0)
            {
                Console.WriteLine("Read of source generated some errors :");
                foreach (DataExchangeError par in SourceLink.DataErrors)
                {
                    Console.WriteLine("-> " + par.ErrorCode.ToString() + " : " + par.Message);
                }
                success = false;
            }

            DoEvents();

            ConnectionParameterSettingList connectionParameters = new ConnectionParameterSettingList();

            // Now creates the destination format
            LinkFormat linkFormat = SymbolsSharingManager.ListOfSupportedFormat.GetByID(this._DestinationFormatID);

            if (linkFormat == null)
            {
                Console.WriteLine("Destination format not installed");
                return false;
            }

            // Only formats whose access is ReadTarget or ReadWriteTarget are accepted as
            // destinations; any other access value makes Convert return false.
            if (linkFormat.FormatAccess != SymbolsFormatAccess.ReadTarget && linkFormat.FormatAccess != SymbolsFormatAccess.ReadWriteTarget)
            {
                Console.WriteLine("Destination format is not publisher");
                return false;
            }

            ISymbolsLink DestLink = SymbolsSharingManager.CreatesInternalSourceLink(null, this._DestinationFormatID, this.OutputFileName, connectionParameters);
            
            DoEvents();

            LinkCloner.Clone(SourceLink, DestLink);

            // The result of Publish decides the final message, and on failure the destination's
            // DataErrors are listed in the same "-> code : message" form as the source errors.
            bool result = DestLink.Publish();

            DoEvents();

            if (result == false)
            {
                Console.WriteLine("Error, Symbol Source NOT converted correctly");
                foreach (DataExchangeError par in DestLink.DataErrors)
                {
                    Console.WriteLine("-> " + par.ErrorCode.ToString() + " : " + par.Message);
                }
                success = false;
            }
            else
            {
                Console.WriteLine("Symbol source converted successfully");
            }

            // Remove the links
            SymbolsSharingManager.LinkList.Remove(SourceLink);
            // Both links leave the manager's shared LinkList whether or not publishing succeeded.
            SymbolsSharingManager.LinkList.Remove(DestLink);

            return success;
        }

        private void SymbolsSharingManager_OnError(ErrorCodes TheError, string Info)
        {
            Console.WriteLine("Internal Error Returned :" + TheError.ToString() + " -> " + Info);
        }

        private static void CheckDispatcher()
        {

            // Set dispatcher priority to a below normal level
            Dispatcher disp = Dispatcher.CurrentDispatcher;
            disp.Thread.Name = "Main RePublisher Loop";
            disp.Thread.Priority = System.Threading.ThreadPriority.BelowNormal;
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private static void DoEvents()
        {
            // Waits 100 ms, then pushes a nested dispatcher frame and queues ExitFrame at
            // Background priority. The frame keeps pumping until that callback runs, so pending
            // higher-priority dispatcher work on this thread is processed before control returns.
            try
            {
                Thread.Sleep(100);

                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
                Dispatcher.PushFrame(frame);
            }
            catch (Exception ex)
            {
                // Prints the innermost exception, at most two levels deep (inner of inner, else
                // inner, else the exception itself), with its type, message and TargetSite;
                // nothing is rethrown.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.InnerException != null)
                        Console.WriteLine("->Exception : " + ex.InnerException.InnerException.GetType().ToString() + " : " + ex.InnerException.InnerException.Message + " " + ex.InnerException.InnerException.TargetSite);
                    else
                        Console.WriteLine("->Exception : " + ex.InnerException.GetType().ToString() + " : " + ex.InnerException.Message + " " + ex.InnerException.TargetSite);
                }
                else
                {
                    Console.WriteLine("->Exception : " + ex.GetType().ToString() + " : " + ex.Message + " " + ex.TargetSite);
                }
            }
        }

        /// <summary>
        /// Runs as the queued Background callback; clearing Continue ends the PushFrame loop in
        /// DoEvents.
        /// </summary>
        private static Object ExitFrame(Object frame)
        {
            // Exits the nested message loop.
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }

    }
}
