/*
 * Lays out the sheets of a chosen sheet set side by side on one new sheet and passes that sheet to
 * a DWG export step. OK reads the paper size, title block and options from the view model. It
 * copies each source sheet's views, viewports and schedules into successive slots, each offset by
 * one paper width, and labels every slot with its source sheet number and name. Creation and
 * export run in separate transactions inside the window's own transaction group, which is
 * committed on success and rolled back on an exception. The dialog result tells the calling
 * command whether to keep the work.
 */
using Autodesk.Revit.DB;
using Ookii.Dialogs.Wpf;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace BelviVan
{
    /// <summary>
    /// Interaction logic for VellaTroWindow.xaml
    /// </summary>
    public partial class VellaTroWindow : Window
    {
        /// <summary>
        /// Started by OK around both transactions; the command's group stays open outside it while
        /// the dialog runs.
        /// </summary>
        private TransactionGroup transG;
        /// <summary>
        /// Paper width and height in feet, set on each OK click from the selected size; the width
        /// is also the distance between slots.
        /// </summary>
        private double paperSizeX, paperSizeY;
        private VellaTroViewModel _viewModel;

        /// <summary>
        /// The view model becomes the DataContext for the XAML bindings; the group is only created
        /// here and starts in btnOk_Click.
        /// </summary>
        public VellaTroWindow(VellaTroViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            transG = new TransactionGroup(_viewModel.Doc);
        }

        /// <summary>
        /// Checks the folder, collects and sorts the sheets, builds the combined sheet in one
        /// transaction and exports it in a second. The folder check compares against the prompt
        /// text, so the work runs only once Pathx holds something else.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_viewModel.Pathx != "Please select a folder path!")
                {
                    // The selected name picks the landscape size in millimetres: A3 is 420 by 297,
                    // A2 is 594 by 420, and any other choice gets 841 by 594.
                    if (_viewModel.SelectedPS == "A3")
                    {
                        paperSizeX = DLQUnitUtils.MmToFeet(420);
                        paperSizeY = DLQUnitUtils.MmToFeet(297);
                    }
                    else if (_viewModel.SelectedPS == "A2")
                    {
                        paperSizeX = DLQUnitUtils.MmToFeet(594);
                        paperSizeY = DLQUnitUtils.MmToFeet(420);
                    }
                    else
                    {
                        paperSizeX = DLQUnitUtils.MmToFeet(841);
                        paperSizeY = DLQUnitUtils.MmToFeet(594);
                    }

                    // The selected name's index in SheetSetList is used to index viewSheetSets, so
                    // the two lists must stay in the same order.
                    var sheetSet = _viewModel.viewSheetSets[_viewModel.SheetSetList.IndexOf(_viewModel.SelectedSheetSet)].Views;
                    var sortedSheets = new System.Collections.Generic.List<ViewSheet>();

                    foreach (object o in sheetSet)
                    {
                        // Plain views in the set have no sheet number or slot, so only sheets are
                        // laid out.
                        if (o is ViewSheet)
                        {
                            sortedSheets.Add(o as ViewSheet);
                        }
                    }
                    // Ordinal comparison sorts by character code, so "A10" comes before "A2"; this
                    // order fixes which slot each sheet gets.
                    sortedSheets.Sort((v1, v2) => string.CompareOrdinal(v1.SheetNumber, v2.SheetNumber));

                    // Gathered before any change, so the list holds only the source viewports that
                    // are searched below.
                    var viewports = new FilteredElementCollector(_viewModel.Doc)
                       .OfClass(typeof(Viewport)).Cast<Viewport>().ToList();
                    var textNoteTypes = new FilteredElementCollector(_viewModel.Doc)
                        .OfClass(typeof(TextNoteType)).Cast<TextNoteType>().ToList();
                    var noteTypeName = "QUATEVIK Textnote2!";
                    var noteTypeExists = textNoteTypes.Any(type => type.Name == noteTypeName);
                    // The first text type in the document serves as the template when the named
                    // type has to be created.
                    var templateNoteType = textNoteTypes.FirstOrDefault();
                    var titleBlock = _viewModel.titleblockList[_viewModel.TitleBlock.IndexOf(_viewModel.SelectedTB)];
                    // An unmatched name gives index -1, for which ElementAtOrDefault returns null
                    // instead of throwing.
                    var setting = _viewModel.exportDWGoptions.ElementAtOrDefault(_viewModel.SettingList.IndexOf(_viewModel.SelectedSL));
                    System.Collections.Generic.List<ElementId> viewRef = null;
                    try
                    {
                        // Flattens the placed view ids of every sheet; the total only sets the
                        // progress maximum.
                        viewRef = sortedSheets.Select(sheet => sheet.GetAllPlacedViews()).ToList().SelectMany(ids => ids).ToList();
                    }
                    catch
                    {
                        // If this fails, the dialog closes with false before the group starts, and
                        // the command returns Failed.
                        System.Windows.Forms.MessageBox.Show("There are no view in sheets!");
                        DialogResult = false;
                        return;
                    }
                    ProgressWindow.Maximum = viewRef.Count;

                    transG.Start("Run Process");
                    double x = 0;
                    double progressValue = 0;
                    ViewSheet titleSheet;
                    using (Autodesk.Revit.DB.Transaction trans = new Transaction(_viewModel.Doc))
                    {
                        trans.Start("Create sheet!");
                        TextNoteType textNoteType;

                        // The note type is created once per document; later runs find it by name
                        // and reuse it.
                        if (!noteTypeExists)
                        {
                            textNoteType = (TextNoteType)templateNoteType.Duplicate(noteTypeName);
                            // Text size is 3.5 mm, stored in feet.
                            textNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(DLQUnitUtils.MmToFeet(3.5));
                            textNoteType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND).Set(1);
                            textNoteType.get_Parameter(BuiltInParameter.TEXT_BOX_VISIBILITY).Set(1);
                            textNoteType.get_Parameter(BuiltInParameter.TEXT_TAB_SIZE).Set(0);
                        }
                        else
                        {
                            textNoteType = textNoteTypes.FirstOrDefault(type => type.Name == noteTypeName);
                        }
                        // The new sheet's own title block fills slot 1; each later slot gets an
                        // extra title block instance.
                        titleSheet = ViewSheet.Create(_viewModel.Doc, titleBlock.Id);
                        titleSheet.SheetNumber = "*";
                        titleSheet.Name = "*SHEET NAME*";

                        foreach (ViewSheet s in sortedSheets)
                        {
                            if (transG.HasStarted())
                            {
                                // x is the 1-based slot number, and slot x starts at paperSizeX *
                                // (x - 1), so on A3 slot 3 starts 840 mm right of the origin.
                                x += 1;
                                if (x != 1)
                                {
                                    _viewModel.Doc.Create.NewFamilyInstance(new XYZ(paperSizeX * (x - 1), 0, 0), titleBlock, titleSheet);
                                }
                                foreach (ElementId id in s.GetAllPlacedViews())
                                {
                                    progressValue += 1;
                                    // Invoked at Background priority on the UI thread so the bar
                                    // can repaint while the loop runs. Percent is the share done:
                                    // for example, 3 of 12 views gives 25.
                                    ProgressWindow.Dispatcher.Invoke(() => ProgressWindow.Value = progressValue, DispatcherPriority.Background);
                                    _viewModel.Percent = (progressValue / ProgressWindow.Maximum) * 100;
                                    Autodesk.Revit.DB.View view = _viewModel.Doc.GetElement(id) as Autodesk.Revit.DB.View;
                                    Autodesk.Revit.DB.View newView = null;
                                    // 3D copies get the slot number appended, other copies get "*",
                                    // so copies do not collide with their source names.
                                    if (view.ViewType == ViewType.Legend)
                                    {
                                        // A legend can sit on many sheets, so it is placed itself
                                        // and no copy takes a name that the next slot would repeat.
                                        newView = view;
                                    }
                                    else if (view.ViewType == ViewType.ThreeD)
                                    {
                                        // Duplicated because a view other than a schedule or legend
                                        // can sit on only one sheet, and the source view is already
                                        // placed.
                                        ElementId copyViewId = view.Duplicate(ViewDuplicateOption.WithDetailing);
                                        newView = _viewModel.Doc.GetElement(copyViewId) as Autodesk.Revit.DB.View;
                                        newView.Name = view.Name + x.ToString();
                                    }
                                    else
                                    {
                                        ElementId copyViewId = view.Duplicate(ViewDuplicateOption.WithDetailing);
                                        newView = _viewModel.Doc.GetElement(copyViewId) as Autodesk.Revit.DB.View;
                                        newView.Name = view.Name + "*";
                                    }
                                    XYZ copyViewPos = null;
                                    foreach (Viewport c in viewports)
                                    {
                                        // Only the viewport that holds this view on this source
                                        // sheet supplies the position.
                                        if (c.SheetId == s.Id && c.ViewId == view.Id)
                                        {
                                            var bbo = c.get_BoundingBox(s);
                                            var bboc = (bbo.Max + bbo.Min) / 2;
                                            // Placed at the origin first because its box is known
                                            // only once it exists. The move then matches its
                                            // center to the source center and adds the slot
                                            // offset. Example: source center X 0.5 ft, new center
                                            // X 0.1 ft, A3 slot 2 gives 0.5 - 0.1 + 1.378 = 1.778
                                            // ft.
                                            var copyViewPort = Viewport.Create(_viewModel.Doc, titleSheet.Id, newView.Id, XYZ.Zero);
                                            var bbn = copyViewPort.get_BoundingBox(titleSheet);
                                            var bbnc = (bbn.Max + bbn.Min) / 2;
                                            var n = bboc.X - bbnc.X + paperSizeX * (x - 1);
                                            ElementTransformUtils.MoveElement(_viewModel.Doc, copyViewPort.Id, new XYZ(n, bboc.Y - bbnc.Y, 0));
                                            // Sets the detail number parameter, an instance
                                            // parameter of the viewport, to 0.
                                            copyViewPort.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER).Set(0);
                                            // Point given by ViewPortNamePoint for the new
                                            // viewport, where the title note below is placed.
                                            copyViewPos = new ViewPortNamePoint().NamePoint(copyViewPort);
                                        }
                                    }
                                    // 3D copies get no title note; other views get one with the
                                    // source view name when ViewTitle is checked.
                                    if (view.ViewType != ViewType.ThreeD)
                                    {
                                        if (ViewTitle.IsChecked == true)
                                        {
                                            TextNote.Create(_viewModel.Doc, titleSheet.Id, copyViewPos, view.Name, textNoteType.Id);
                                        }
                                    }
                                }
                                var sl = new FilteredElementCollector(_viewModel.Doc).OfClass(typeof(ScheduleSheetInstance));
                                foreach (ScheduleSheetInstance ss in sl)
                                {
                                    if (ss.OwnerViewId == s.Id)
                                    {
                                        // Revision schedules inside a title block are skipped;
                                        // every other schedule instance on the source sheet is
                                        // copied.
                                        if (!ss.IsTitleblockRevisionSchedule)
                                        {
                                            var vs = new FilteredElementCollector(_viewModel.Doc).OfClass(typeof(ViewSchedule));
                                            foreach (ViewSchedule schedule in vs)
                                            {
                                                // The scan over all schedules finds the one this
                                                // instance shows, then places it with the same
                                                // center-and-offset move as the viewports.
                                                if (ss.ScheduleId == schedule.Id)
                                                {
                                                    var bbo = ss.get_BoundingBox(s);
                                                    var center = (bbo.Max + bbo.Min) / 2;
                                                    var ssc = ScheduleSheetInstance.Create(_viewModel.Doc, titleSheet.Id, schedule.Id, XYZ.Zero);
                                                    var bbn = ssc.get_BoundingBox(titleSheet);
                                                    var centern = (bbn.Max + bbn.Min) / 2;
                                                    var n = center.X - centern.X + paperSizeX * (x - 1);
                                                    ElementTransformUtils.MoveElement(_viewModel.Doc, ssc.Id, new XYZ(n, center.Y - centern.Y, 0));
                                                }
                                            }
                                        }
                                    }
                                }
                                // The source sheet number and name go 20 mm and 10 mm above the
                                // slot's top edge, at the slot's left X.
                                TextNote.Create(_viewModel.Doc, titleSheet.Id, new XYZ(paperSizeX * (x - 1), paperSizeY + DLQUnitUtils.MmToFeet(20), 0), s.SheetNumber, textNoteType.Id);
                                TextNote.Create(_viewModel.Doc, titleSheet.Id, new XYZ(paperSizeX * (x - 1), paperSizeY + DLQUnitUtils.MmToFeet(10), 0), s.Name, textNoteType.Id);
                            }
                        }
                        trans.Commit();
                    }
                    // Export runs in its own transaction after the build is committed, so it works
                    // on the finished sheet.
                    using (Transaction newTrans = new Transaction(_viewModel.Doc))
                    {
                        newTrans.Start("Exporting");
                        // QuickOption picks the fixed option class; otherwise the chosen setting,
                        // which may be null, is passed in. Both get the new sheet id, the folder
                        // and the file name.
                        if (_viewModel.QuickOption)
                        {
                            new ExportDWGoption(_viewModel.Doc, titleSheet.Id, _viewModel.Pathx, _viewModel.DwgName);
                        }
                        else
                        {
                            new DWGexportSetting(setting, _viewModel.Doc, titleSheet.Id, _viewModel.Pathx, _viewModel.DwgName);
                        }
                        newTrans.Commit();
                    }
                    if (transG.HasStarted())
                    {
                        transG.Commit();
                        // DialogResult true makes the command assimilate its group and return
                        // Succeeded.
                        DialogResult = true;
                        System.Windows.Forms.MessageBox.Show("PROGRESS COMPLETE :)");
                        if (OpenFile.IsChecked == true)
                        {
                            // Opens folder\name.dwg, built from the same folder and name given to
                            // the export step.
                            Process.Start(_viewModel.Pathx + "\\" + _viewModel.DwgName + ".dwg");
                        }
                    }
                }
                else
                {
                    // Without a folder the dialog stays open and nothing is built.
                    System.Windows.Forms.MessageBox.Show("Please select a folder path!", "WARNING!",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                // A failed run rolls its group back, so the next OK can start it again.
                if (transG.HasStarted())
                {
                    transG.RollBack();
                }
                // The window stays open after the message, so the user can change the inputs and
                // press OK again.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// False makes the command return Failed without assimilating, so its group is rolled back
        /// when disposed.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show(string.Join(Environment.NewLine, "©SAMPLE DEVELOPER", "developer@example.com", "VERSION 1.0", "♦THANK YOU♦"));
        }
        private void btnBr_Click(object sender, RoutedEventArgs e)
        {
            // Pathx changes only when the user confirms a folder; cancelling keeps the previous
            // value.
            VistaFolderBrowserDialog folderDialog = new VistaFolderBrowserDialog();
            if (folderDialog.ShowDialog(this) == true)
            {
                _viewModel.Pathx = folderDialog.SelectedPath;
            }
        }
    }
}
