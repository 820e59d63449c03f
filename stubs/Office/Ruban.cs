// Stand-in for the ribbon part of Word's add-in runtime (Microsoft.Office.Tools.Ribbon and the
// add-in base class): plain objects holding what the add-in sets, raising the events that the host
// window forwards from its controls. Only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular, RibbonControlSizeLarge }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Only so that the namespace, named by a using line of the add-in, exists.</summary>
    internal static class Espace { }
}

namespace Microsoft.Office.Tools
{
    using Microsoft.Office.Tools.Ribbon;

    /// <summary>Base of ThisAddIn. The host calls Demarrer as Word's runtime does.</summary>
    public abstract class AddInBase
    {
        public event EventHandler Startup;
        protected Microsoft.Office.Interop.Word.Application ApplicationHote { get; private set; }
        protected virtual void Initialize() { }
        protected virtual IRibbonExtension[] CreateRibbonObjects() { return new IRibbonExtension[0]; }

        public IRibbonExtension[] Demarrer(Microsoft.Office.Interop.Word.Application application)
        {
            ApplicationHote = application;
            Initialize();
            if (Startup != null) Startup(this, EventArgs.Empty);
            return CreateRibbonObjects();
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory
    {
        private readonly Microsoft.Office.Tools.Ribbon.RibbonFactory ribbonFactory = new Microsoft.Office.Tools.Ribbon.RibbonFactory();
        public Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory() { return ribbonFactory; }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControl Control { get; private set; }
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
    }
    public class RibbonUIEventArgs : EventArgs { }
    public enum RibbonControlIdType { Custom, Office }
    public class RibbonControlId { public RibbonControlIdType ControlIdType { get; set; } }
    public interface IRibbonExtension { }

    /// <summary>An exception thrown by a ribbon handler is shown, as Office does, and the host goes on.</summary>
    public static class Gestionnaire
    {
        public static Action<Exception> Afficher = ex => System.Windows.Forms.MessageBox.Show(ex.ToString(), "Erreur du complément");
        internal static void Appeler(Action action)
        {
            try { action(); }
            catch (Exception ex) { Afficher(ex); }
        }
    }

    public class RibbonBase : IRibbonExtension, IDisposable
    {
        public RibbonFactory Factory { get; private set; }
        public List<RibbonTab> Tabs { get; private set; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public event RibbonUIEventHandler Load;
        public RibbonBase(RibbonFactory factory) { Factory = factory; Tabs = new List<RibbonTab>(); }
        /// <summary>Raised by the host once the ribbon is created.</summary>
        public void DeclencherLoad() { Gestionnaire.Appeler(() => { if (Load != null) Load(this, new RibbonUIEventArgs()); }); }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonToggleButton CreateRibbonToggleButton() { return new RibbonToggleButton(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonDropDown CreateRibbonDropDown() { return new RibbonDropDown(); }
        public RibbonEditBox CreateRibbonEditBox() { return new RibbonEditBox(); }
        public RibbonDropDownItem CreateRibbonDropDownItem() { return new ElementListe(); }
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonControlId ControlId { get; private set; }
        public List<RibbonGroup> Groups { get; private set; }
        public RibbonTab() { ControlId = new RibbonControlId(); Groups = new List<RibbonGroup>(); }
    }

    public class RibbonGroup : RibbonComponent
    {
        public List<RibbonControl> Items { get; private set; }
        public RibbonGroup() { Items = new List<RibbonControl>(); }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        private bool enabled = true;
        public bool Enabled { get { return enabled; } set { enabled = value; Version++; } }
        public string SizeString { get; set; }
        /// <summary>Grows at each change, so the host window knows what to redraw.</summary>
        public int Version { get; protected set; }
    }

    public class RibbonButton : RibbonControl
    {
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public event RibbonControlEventHandler Click;
        public void Cliquer() { Gestionnaire.Appeler(() => { if (Click != null) Click(this, new RibbonControlEventArgs(this)); }); }
    }

    public class RibbonToggleButton : RibbonButton
    {
        /// <summary>
        /// Cliquer leaves Checked unchanged, and setting Checked does not change Version. Office
        /// flips a toggle button's Checked state on each click before raising Click.
        /// </summary>
        public bool Checked { get; set; }
    }

    public class RibbonEditBox : RibbonControl
    {
        /// <summary>
        /// Setting Text does not change Version, and the host window never copies it back, so text
        /// set by the add-in is not shown. Office shows an edit box's new Text.
        /// </summary>
        public string Text { get; set; }
    }

    public interface RibbonDropDownItem
    {
        string Label { get; set; }
        object Tag { get; set; }
    }

    internal class ElementListe : RibbonDropDownItem
    {
        public string Label { get; set; }
        public object Tag { get; set; }
    }

    public class RibbonDropDown : RibbonControl
    {
        private readonly ListeElements items;
        private RibbonDropDownItem selected;
        public RibbonDropDown() { items = new ListeElements(this); }
        public IList<RibbonDropDownItem> Items { get { return items; } }
        public event RibbonControlEventHandler SelectionChanged;

        /// <summary>As in Office, a list whose selection was never set has its first item selected.</summary>
        public RibbonDropDownItem SelectedItem
        {
            get { return selected != null && items.Contains(selected) ? selected : items.FirstOrDefault(); }
            set { selected = value; Version++; }
        }
        public int SelectedItemIndex
        {
            get { return items.IndexOf(SelectedItem); }
            set { SelectedItem = value >= 0 && value < items.Count ? items[value] : null; }
        }
        /// <summary>A choice made by the user: unlike a selection set from code, it raises SelectionChanged.</summary>
        public void Choisir(int index)
        {
            SelectedItemIndex = index;
            Gestionnaire.Appeler(() => { if (SelectionChanged != null) SelectionChanged(this, new RibbonControlEventArgs(this)); });
        }

        private class ListeElements : System.Collections.ObjectModel.Collection<RibbonDropDownItem>
        {
            private readonly RibbonDropDown proprietaire;
            public ListeElements(RibbonDropDown proprietaire) { this.proprietaire = proprietaire; }
            protected override void InsertItem(int index, RibbonDropDownItem item) { base.InsertItem(index, item); proprietaire.Version++; }
            protected override void RemoveItem(int index) { base.RemoveItem(index); proprietaire.Version++; }
            protected override void ClearItems() { base.ClearItems(); proprietaire.selected = null; proprietaire.Version++; }
            protected override void SetItem(int index, RibbonDropDownItem item) { base.SetItem(index, item); proprietaire.Version++; }
        }
    }
}
