/*
 * A modal message box built entirely in code. The static Show creates the dialog, blocks in
 * ShowDialog, and returns the result that the window's own state ends with. The private
 * constructor sets a fallback result, lays out the symbol, the texts, the optional extra controls
 * and the buttons, and takes the button captions from the language of LocalizationManager's
 * current culture. Each button's click handler overwrites the fallback result and closes the
 * window. Show is therefore the only entry point, and the result is only meaningful after
 * ShowDialog has returned.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JaldeMex.BrandIdentity.Common.Localization;

namespace JaldeMex.BrandIdentity.Windows
{
    /// <summary>The buttons a message dialog offers.</summary>
    public enum MessageDialogButtonGroup
    {
        Ok,
        YesNo,
        YesNoCancel
    }

    /// <summary>The button that closed a message dialog; None when it was closed otherwise.</summary>
    public enum MessageDialogResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel
    }

    /// <summary>The symbol a message dialog shows beside its text.</summary>
    public enum MessageDialogImage
    {
        None,
        Information,
        Question,
        Warning,
        SafetyWarning,
        Error
    }

    /// <summary>Extras of a message dialog: controls shown beside the buttons, and own Yes/No captions.</summary>
    public class DialogOptions
    {
        public FrameworkElement ExtendedCommands { get; set; }

        public string NoButtonText { get; set; }

        public string YesButtonText { get; set; }
    }

    /// <summary>
    /// The brand's message box: a title bar text, a bold caption, the message, a symbol and its buttons, modal over the
    /// loaded main window. Button captions follow the culture of <see cref="LocalizationManager"/>.
    /// </summary>
    public class MessageDialog : Window
    {
        /// <summary>
        /// Keyed by two-letter ISO language name. The index order in each array is fixed by the
        /// constructor: 0 OK, 1 Yes, 2 No, 3 Cancel.
        /// </summary>
        private static readonly Dictionary<string, string[]> Captions = new Dictionary<string, string[]>
        {
            // OK, Yes, No, Cancel
            ["en"] = new[] { "OK", "Yes", "No", "Cancel" },
            ["de"] = new[] { "OK", "Ja", "Nein", "Abbrechen" },
            ["fr"] = new[] { "OK", "Oui", "Non", "Annuler" },
            ["es"] = new[] { "Aceptar", "Sí", "No", "Cancelar" },
            ["it"] = new[] { "OK", "Sì", "No", "Annulla" }
        };

        /// <summary>
        /// Holds the fallback value until a button overwrites it. It is read once by Show after the
        /// window has closed.
        /// </summary>
        private MessageDialogResult _result;

        private MessageDialog(string title, string caption, string message, MessageDialogButtonGroup buttons, MessageDialogResult defaultButton, MessageDialogImage image, DialogOptions options)
        {
            Title = title ?? string.Empty;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            MinWidth = 320;
            MaxWidth = 640;
            // The dialog is centred on the main window only when that window exists and is already
            // loaded; before startup completes, it is centred on the screen with no owner.
            var main = Application.Current?.MainWindow;
            if (main != null && main != this && main.IsLoaded)
            {
                Owner = main;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Closing the window without a button: Cancel where offered, OK for a plain box, else None.
            _result = buttons == MessageDialogButtonGroup.Ok ? MessageDialogResult.Ok
                : buttons == MessageDialogButtonGroup.YesNoCancel ? MessageDialogResult.Cancel : MessageDialogResult.None;

            var textPanel = new StackPanel { Margin = new Thickness(12, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            // An empty caption or message adds no TextBlock, so a box can show just one of them.
            if (!string.IsNullOrEmpty(caption))
            {
                textPanel.Children.Add(new TextBlock { Text = caption, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            }

            if (!string.IsNullOrEmpty(message))
            {
                textPanel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 6, 0, 0) });
            }

            // The symbol is docked left and added before the text panel, so the text panel, as the
            // last child, fills the rest of the width.
            var body = new DockPanel { Margin = new Thickness(16) };
            var symbol = CreateSymbol(image);
            if (symbol != null)
            {
                DockPanel.SetDock(symbol, Dock.Left);
                body.Children.Add(symbol);
            }

            body.Children.Add(textPanel);

            // Looked up from the culture at construction time. For example, a culture of de-AT
            // gives "de" and the German captions, while a language missing from the table falls
            // back to the English set.
            var captions = Captions.TryGetValue(LocalizationManager.Instance.CurrentCulture.TwoLetterISOLanguageName, out var found) ? found : Captions["en"];
            // LastChildFill is off so that the extra controls, when added last, keep their own
            // width on the left instead of stretching toward the buttons on the right.
            var bar = new DockPanel { Margin = new Thickness(16, 0, 16, 12), LastChildFill = false };
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(row, Dock.Right);
            bar.Children.Add(row);
            if (options?.ExtendedCommands != null)
            {
                DockPanel.SetDock(options.ExtendedCommands, Dock.Left);
                bar.Children.Add(options.ExtendedCommands);
            }

            // A lone OK button is also the cancel button, so Esc closes the box with Ok.
            if (buttons == MessageDialogButtonGroup.Ok)
            {
                row.Children.Add(CreateButton(captions[0], MessageDialogResult.Ok, defaultButton, true));
            }
            else
            {
                // Only Yes and No captions can be overridden through DialogOptions; OK and Cancel
                // always come from the caption table.
                row.Children.Add(CreateButton(options?.YesButtonText ?? captions[1], MessageDialogResult.Yes, defaultButton, false));
                // No acts as the cancel button only in a YesNo box; with Cancel present, Esc goes
                // to Cancel instead.
                row.Children.Add(CreateButton(options?.NoButtonText ?? captions[2], MessageDialogResult.No, defaultButton, buttons == MessageDialogButtonGroup.YesNo));
                if (buttons == MessageDialogButtonGroup.YesNoCancel)
                {
                    row.Children.Add(CreateButton(captions[3], MessageDialogResult.Cancel, defaultButton, true));
                }
            }

            var root = new DockPanel();
            // The button bar is docked at the bottom and added before the body, so the body fills
            // the space above it.
            DockPanel.SetDock(bar, Dock.Bottom);
            root.Children.Add(bar);
            root.Children.Add(body);
            Content = root;
        }

        /// <summary>Shows the dialog modally and returns the button that closed it.</summary>
        public static MessageDialogResult Show(string title, string caption, string message, MessageDialogButtonGroup buttons, MessageDialogResult defaultButton, MessageDialogImage image, DialogOptions options = null)
        {
            var dialog = new MessageDialog(title, caption, message, buttons, defaultButton, image, options);
            dialog.ShowDialog();
            return dialog._result;
        }

        /// <summary>
        /// Draws the symbol as a coloured circle with a white glyph. None, or any value not listed,
        /// returns null, and the constructor then adds no symbol.
        /// </summary>
        private static FrameworkElement CreateSymbol(MessageDialogImage image)
        {
            string glyph;
            Brush brush;
            switch (image)
            {
                case MessageDialogImage.Information:
                    glyph = "i";
                    brush = Brushes.SteelBlue;
                    break;
                case MessageDialogImage.Question:
                    glyph = "?";
                    brush = Brushes.SteelBlue;
                    break;
                case MessageDialogImage.Warning:
                    glyph = "!";
                    brush = Brushes.Orange;
                    break;
                case MessageDialogImage.SafetyWarning:
                    glyph = "!";
                    brush = Brushes.Gold;
                    break;
                case MessageDialogImage.Error:
                    glyph = "\u00D7";
                    brush = Brushes.Firebrick;
                    break;
                default:
                    return null;
            }

            return new Border
            {
                Width = 36,
                Height = 36,
                CornerRadius = new CornerRadius(18),
                Background = brush,
                VerticalAlignment = VerticalAlignment.Top,
                Child = new TextBlock { Text = glyph, Foreground = Brushes.White, FontSize = 22, FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
        }

        /// <summary>
        /// Enter triggers the button whose result equals defaultButton; if defaultButton is not
        /// among the offered buttons, no button is the default. Each click handler captures its own
        /// result, so the button pressed, or the cancel button when Esc is used, decides what Show
        /// returns.
        /// </summary>
        private Button CreateButton(string text, MessageDialogResult result, MessageDialogResult defaultButton, bool isCancel)
        {
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(6, 0, 0, 0), IsDefault = result == defaultButton, IsCancel = isCancel };
            button.Click += (sender, args) =>
            {
                _result = result;
                Close();
            };
            return button;
        }
    }
}
