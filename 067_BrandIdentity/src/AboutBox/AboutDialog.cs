using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace JaldeMex.BrandIdentity.AboutBox
{
    /// <summary>
    /// The brand's about box: product, version and copyright, its components, the licence with the register action,
    /// the selected licence agreement and the vendor's site.
    /// </summary>
    public class AboutDialog : Window
    {
        public AboutDialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
        }

        public IAboutViewModel Model { get; private set; }

        /// <summary>Shows <paramref name="model"/> in the dialog.</summary>
        public void SetModel(IAboutViewModel model)
        {
            // Model and DataContext are assigned before any content is read, so a null model sets
            // both to null and then throws at the Title line.
            Model = model;
            DataContext = model;
            Title = model.SoftwareInfo.Name;

            // A new panel is built on every call and replaces Content, so calling SetModel again
            // shows only the newer model.
            var panel = new StackPanel { Margin = new Thickness(24) };
            panel.Children.Add(new TextBlock { Text = model.SoftwareInfo.Name, FontSize = 20 });
            panel.Children.Add(new TextBlock { Text = model.SoftwareInfo.Version });
            panel.Children.Add(new TextBlock { Text = model.SoftwareInfo.Copyright?.ToString() });
            foreach (var component in model.SoftwareInfo.Subcomponents)
            {
                panel.Children.Add(new TextBlock { Text = $"{component.Name} {component.Version}" });
            }

            // Without a registration, neither the licence line nor the register button appears;
            // with one but a null Register command, only the line appears.
            var registration = model.LicenseInfo.Registration;
            if (registration != null)
            {
                panel.Children.Add(new TextBlock { Text = $"{registration.LicenseName} - {registration.LicenseHolder}", Margin = new Thickness(0, 12, 0, 0) });
                if (registration.Register != null)
                {
                    panel.Children.Add(new Button { Content = registration.RegisterText, Command = registration.Register, HorizontalAlignment = HorizontalAlignment.Left });
                }
            }

            if (model.LicenseInfo.SelectedEula != null)
            {
                // The link's visible text is the agreement's language (Item1), and clicking it
                // opens its file path (Item2).
                panel.Children.Add(CreateLink(model.LicenseInfo.SelectedEula.Item1, model.LicenseInfo.SelectedEula.Item2));
            }

            // A null or empty SiteUrl leaves out the site link; otherwise the address is both the
            // text and the target.
            if (!string.IsNullOrEmpty(model.SiteUrl))
            {
                panel.Children.Add(CreateLink(model.SiteUrl, model.SiteUrl));
            }

            Content = panel;
        }

        private static TextBlock CreateLink(string text, string target)
        {
            var link = new Hyperlink(new Run(text));
            link.Click += (_, __) => Process.Start(target);
            return new TextBlock(link) { Margin = new Thickness(0, 8, 0, 0) };
        }
    }
}
