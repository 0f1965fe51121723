/*
 * Gives the DevExpress spell checker Dutch texts by overriding its localizer. GetLocalizedString
 * maps each listed string id to a fixed Dutch phrase and hands every other id to the base
 * localizer, so ids without a case here still get a text.
 */
using DevExpress.XtraSpellChecker.Localization;

namespace _selraLio.Localizers {
    public class DutchSpellCheckerLocalizer : SpellCheckerLocalizer {
        /// <summary>
        /// Language reports the name shown for the language this localizer supplies.
        /// </summary>
        public override string Language => "Nederlands";

        public override string GetLocalizedString(SpellCheckerStringId id) {
            switch (id) {
                case SpellCheckerStringId.MsgNoSuggestions:
                    return "Geen suggesties";
                case SpellCheckerStringId.MsgChangeAll:
                    return "Wijzig alles";
                case SpellCheckerStringId.MsgSpellingForm:
                    return "Spelling";
                case SpellCheckerStringId.MsgCheckComplete:
                    return "Spellingscontrole gereed";
                case SpellCheckerStringId.MsgContinue:
                    return "Kan huidige woord gebruiken";
                case SpellCheckerStringId.MsgDictDontFound:
                    return "Woordenboek niet gevonden";
                case SpellCheckerStringId.MsgIgnore:
                    return "Negeer";
                case SpellCheckerStringId.MsgIgnoreAll:
                    return "Alles negeren";
                case SpellCheckerStringId.MsgAdd:
                    return "Aan woordenboek toevoegen";
                case SpellCheckerStringId.MsgLabelSuggestions:
                    return "Geen suggesties";
                case SpellCheckerStringId.MsgRemoveDoubleWord:
                    return "Verwijder dubbel woord";
                case SpellCheckerStringId.MsgIgnoreDoubleWord:
                    return "Negeer dubbel woord";
                default:
                    // An id without its own case gets the base localizer's text, so the dialog
                    // stays complete even where no Dutch phrase is defined here.
                    return base.GetLocalizedString(id);
            }
        }
    }
}
