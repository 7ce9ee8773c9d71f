namespace Bellero.Tests.WinForms
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using Xunit;

    /// <summary>A module folder with the formats the editor ships, and a small L5X symbol file.</summary>
    public abstract class WinFormsTestBase : IDisposable
    {
        protected readonly string Folder;

        protected WinFormsTestBase()
        {
            Folder = Path.Combine(Path.GetTempPath(), "winforms_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, SymbolsSharingManager.FormatsFileName),
                "<Formats><Format ID='EM060' Name='Rockwell L5X' Manufacturer='Rockwell' Extension='*.L5X' " +
                "Assembly='JaldeMex.SymbolSharing.L5XFormat' Type='JaldeMex.SymbolSharing.L5XFormat.Module' Access='Any'>" +
                "<Parameters><IncludesDefinition ForVersion='18' File='RSLogix5000Definitions.xml' /></Parameters></Format></Formats>");
            // The L5X definitions the editor ships with.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RSLogix5000Definitions.xml"), Path.Combine(Folder, "RSLogix5000Definitions.xml"));
            SymbolsSharingManager.ModuleFolder = Folder;
            // Links that earlier tests left in the engine's static list are no part of this one.
            SymbolsSharingManager.LinkList.Clear(null);
        }

        /// <summary>An L5X export with a structure type, a tag of it and two tags of basic types.</summary>
        protected string WriteSymbolFile()
        {
            string FileName = Path.Combine(Folder, "line.L5X");
            File.WriteAllText(FileName,
                "<?xml version='1.0' encoding='UTF-8' standalone='yes'?>" +
                "<RSLogix5000Content SchemaRevision='1.0' SoftwareRevision='18.00' TargetName='Line' TargetType='Controller'>" +
                "<Controller><DataTypes /><Tags>" +
                "<Tag Name='Counter' TagType='Base' DataType='INT' />" +
                "<Tag Name='Running' TagType='Base' DataType='BOOL' />" +
                "</Tags></Controller></RSLogix5000Content>");
            return FileName;
        }

        protected static T Find<T>(Control Parent, string Name) where T : Control
        {
            Control[] Found = Parent.Controls.Find(Name, true);
            Assert.Single(Found);
            return (T)Found[0];
        }

        public virtual void Dispose()
        {
            SymbolsSharingManager.Clear();
            SymbolsSharingManager.ModuleFolder = null;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
