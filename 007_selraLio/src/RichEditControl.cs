namespace _selraLio
{
    using System;
    using System.IO;
    using System.Linq;
    using DevExpress.XtraRichEdit;
    using _selraLio.Localizers;
    using DevExpress.XtraSpellChecker;

    public class RichEditControl : DevExpress.XtraRichEdit.RichEditControl
    {
        private static SpellChecker MySpellChecker { get; set; }

        private static int instanceCount;

        public RichEditControl()
        {
            // Setting the localizers is global: every DevExpress rich edit and spell checker in
            // the process switches to Dutch, not just this instance.
            DevExpress.XtraRichEdit.Localization.XtraRichEditLocalizer.Active = new DutchRichEditLocalizer();
            DevExpress.XtraSpellChecker.Localization.SpellCheckerLocalizer.Active = new DutchSpellCheckerLocalizer();

            // The spell check controller is registered for this.GetType(), so a subclass gets its
            // own registration on construction and the spell checker can handle it.
            DevExpress.XtraSpellChecker.Native.SpellCheckTextControllersManager.Default.RegisterClass(this.GetType(), typeof(DevExpress.XtraRichEdit.SpellChecker.RichEditSpellCheckController));

            this.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;

            // The spell checker is static and shared by all instances, so the dictionary folder is
            // scanned and loaded only once, by the first control created after start or after the
            // last live control is disposed.
            if (RichEditControl.MySpellChecker == null)
            {
                RichEditControl.MySpellChecker = new SpellChecker();
                // GetDirectoryName on a base directory that ends in a separator returns that same
                // directory, so "Dictionaries" is looked up next to the executable; a missing
                // folder throws from the constructor.
                this.LoadSpellingDictionaries(Path.Combine(Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory), "Dictionaries"));
            }

            this.SpellChecker = RichEditControl.MySpellChecker;
            RichEditControl.instanceCount++;
            this.Options.SpellChecker.AutoDetectDocumentCulture = false;
            this.PopupMenuShowing += this.RichEditControl_PopupMenuShowing;
        }

        public bool SpellCheck
        {
            // Any spell checker that is not a DevExpress SpellChecker reports false and ignores
            // the setter.
            get => this.SpellChecker is SpellChecker ? ((SpellChecker)this.SpellChecker).SpellCheckMode == SpellCheckMode.AsYouType : false;
            set
            {
                if (this.SpellChecker is SpellChecker)
                {
                    ((SpellChecker)this.SpellChecker).SpellCheckMode = value ? SpellCheckMode.AsYouType : SpellCheckMode.OnDemand;
                }
            }
        }

        /// <summary>
        /// This works on the shared checker, so reloading from one control replaces the
        /// dictionaries of every control.
        /// </summary>
        public void LoadSpellingDictionaries(string path)
        {
            // Validation check
            if (!Directory.Exists(path))
            {
                throw new ArgumentException("Directory '" + path + "' does not exist");
            }

            // Clear out existing dictionaries first
            RichEditControl.MySpellChecker.Dictionaries.Clear();

            var dictionaries = Directory.GetFiles(path, "*.dic", SearchOption.AllDirectories);
            foreach (var dic in dictionaries)
            {
                // The culture comes from the first "xx_YY" match anywhere in the full path, so a
                // folder name can supply it; "nl_NL.dic" gives culture nl-NL.
                var match = System.Text.RegularExpressions.Regex.Match(dic, "([a-z]{2})_([A-Z]{2})");
                var grammarPath = Path.ChangeExtension(dic, "aff");
                // A .dic file without a matching .aff next to it, or without a culture pattern, is
                // skipped silently.
                if (File.Exists(grammarPath) && match.Success)
                {
                    var dict = new HunspellDictionary()
                    {
                        DictionaryPath = dic,
                        GrammarPath = grammarPath,
                        Culture = new System.Globalization.CultureInfo(match.Groups[1].Value + "-" + match.Groups[2].Value)
                    };

                    dict.Load();

                    RichEditControl.MySpellChecker.Dictionaries.Add(dict);
                }
            }
        }

        /// <summary>
        /// Disposing the last live control disposes the shared spell checker and clears it; the
        /// next control constructed builds a new one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RichEditControl.instanceCount = Math.Max(0, RichEditControl.instanceCount - 1);
            var lastInstance = RichEditControl.instanceCount == 0;

            if (lastInstance && MySpellChecker != null && MySpellChecker.Dictionaries != null)
            {
                // ToList takes a copy so removing from Dictionaries does not change the collection
                // being iterated.
                foreach (var dic in MySpellChecker.Dictionaries.ToList())
                {
                    if (dic != null)
                    {
                        MySpellChecker.Dictionaries.Remove(dic);
                    }
                }
            }

            this.PopupMenuShowing -= this.RichEditControl_PopupMenuShowing;

            if (lastInstance && MySpellChecker != null)
            {
                MySpellChecker.Dispose();
                MySpellChecker = null;
            }

            try
            {
                // Errors thrown while the base control disposes are only logged as a warning so
                // they do not break closing.
                base.Dispose(disposing); // richeditcontrol.dispose() in base.dispose() has no try catch implemented ..................
            }
            catch (Exception ex)
            {
                _elmeVik.Logger.Warn($"Exception {ex.GetType()} -> {ex.Message}");
            }
        }

        private void RichEditControl_PopupMenuShowing(object sender, DevExpress.XtraRichEdit.PopupMenuShowingEventArgs e)
        {
            // pick the commands that should not be available anymore
            var disableMenuCommands = new[] { "Bookmark...", "Font...", "Paragraph..." };

            // get the items with the commands to disable
            var itemsToDisable = e.Menu.Items.OfType<DevExpress.XtraRichEdit.Menu.RichEditMenuItem>().Where(i => disableMenuCommands.Contains(i.Caption)).ToList();

            // and set them visisble=false, disable AFTER pick to avoid exceptions
            itemsToDisable.ForEach(i => i.Visible = false);
        }
    }
}
