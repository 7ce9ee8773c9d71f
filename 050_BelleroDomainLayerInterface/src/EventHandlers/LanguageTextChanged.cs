/*
 * LanguageTextChanged wraps LanguageTextChangedArgs, which carries a text id, a region id and the
 * new and old text as public fields.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageTextChanged : EventSubscriber<LanguageTextChangedArgs>
    {
        public LanguageTextChanged(LanguageTextChangedArgs e) : base(e)
        {
        }
    }

    public class LanguageTextChangedArgs : EventArgs
    {
        public int Id;

        public string OldText;

        public int RegionId;

        public string Text;

        /// <summary>
        /// The new text comes before the old text in the parameter list.
        /// </summary>
        public LanguageTextChangedArgs(int id, int regionId, string text, string oldText)
        {
            Id = id;
            RegionId = regionId;
            Text = text;
            OldText = oldText;
        }
    }
}
