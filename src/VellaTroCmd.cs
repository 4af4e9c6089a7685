/*
 * Runs the tool as a manual-transaction Revit command, wrapping everything the window does in one
 * transaction group. It builds the view model from the active document and returns Failed at once
 * when there is no sheet set. It then shows the window modally and keeps the work only when the
 * dialog returns true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BelviVan
{
    [Transaction(TransactionMode.Manual)]
    public class VellaTroCmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            UIDocument uidoc = uiApp.ActiveUIDocument;
            using (TransactionGroup transG = new TransactionGroup(uidoc.Document))
            {
                transG.Start("VellaTroTransGr");
                var viewModel = new VellaTroViewModel(uidoc);
                if (viewModel.viewSheetSets.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Please create at least 1 Sheet Set \n File -> Print to Create new Sheet Set");
                    return Autodesk.Revit.UI.Result.Failed;
                }
                var window = new VellaTroWindow(viewModel);

                if (window.ShowDialog() == false)
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
                else
                {
                    // Assimilate merges the window's committed transactions into a single undo
                    // entry; on the Failed paths the group is disposed without this, so Revit
                    // rolls it back.
                    transG.Assimilate();
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
