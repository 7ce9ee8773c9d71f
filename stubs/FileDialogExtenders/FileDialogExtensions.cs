// Stand-in for the outside library FileDialogExtenders: shows a file dialog together with its options control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialogExtenders
{
    public static class FileDialogExtensions
    {
        /// <summary>
        /// Shows <paramref name="dialog"/> prepared by <paramref name="control"/>; when a file is chosen the control's
        /// options are shown next (the native dialog can't host it here) and OK of both gives OK. A dialog that can't be
        /// shown sets <see cref="FileDialogControlBase.IsFailed"/> and gives Cancel.
        /// </summary>
        public static DialogResult ShowDialogEx(this FileDialog dialog, FileDialogControlBase control, IWin32Window owner)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            DialogResult result;
            try
            {
                control.Prepare(dialog);
                result = dialog.ShowDialog(owner);
            }
            catch (InvalidOperationException)
            {
                control.IsFailed = true;
                return DialogResult.Cancel;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                control.IsFailed = true;
                return DialogResult.Cancel;
            }

            if (result != DialogResult.OK)
            {
                return result;
            }

            control.FileDlgFileName = dialog.FileName;
            return control.Controls.Count == 0 ? result : ShowOptions(control, dialog.Title, owner);
        }

        private static DialogResult ShowOptions(FileDialogControlBase control, string title, IWin32Window owner)
        {
            using (var form = new Form())
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(control.Width, control.Height + ok.Height);
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                var result = form.ShowDialog(owner);
                form.Controls.Remove(control);
                return result;
            }
        }
    }
}
