// A plain stand-in for the Autodesk Revit API. Revit is the CAD host that loads this add-in; it is
// not rebuilt, and no registry serves one that runs here. This file holds only the types and
// members that src/ names, plus the public constructors that the tests and the example need to
// fill a document. It works over an in-memory document; Document.Export writes a short text file
// in place of a DWG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        internal readonly List<Element> Elements = new List<Element>();

        public Document()
        {
            Create = new Creation.Document(this);
        }

        public Creation.Document Create { get; }

        public Element GetElement(ElementId id)
        {
            return Elements.FirstOrDefault(element => element.Id == id);
        }

        internal void Add(Element element)
        {
            // Ids here run 1, 2, 3 in order of adding, which makes them predictable in tests;
            // Revit's ids follow no such order.
            element.Id = new ElementId(Elements.Count + 1);
            Elements.Add(element);
        }

        /// <summary>Stands in for the DWG writer: folder/name.dwg names the exported ids and the options.</summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            File.WriteAllLines(Path.Combine(folder, name + ".dwg"), new[]
            {
                "views: " + string.Join(", ", views),
                "MergedViews: " + options.MergedViews,
                "FileVersion: " + options.FileVersion,
                "HideReferencePlane: " + options.HideReferencePlane,
                "HideScopeBox: " + options.HideScopeBox
            });
            return true;
        }
    }

    public class ElementId
    {
        private readonly long value;

        internal ElementId(long value)
        {
            this.value = value;
        }

        public override bool Equals(object obj)
        {
            return obj is ElementId other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public static bool operator ==(ElementId a, ElementId b)
        {
            return Equals(a, b);
        }

        public static bool operator !=(ElementId a, ElementId b)
        {
            return !Equals(a, b);
        }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b)
        {
            return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static XYZ operator /(XYZ a, double divisor)
        {
            return new XYZ(a.X / divisor, a.Y / divisor, a.Z / divisor);
        }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }

        /// <summary>A box of the given width and height centred on a point.</summary>
        internal static BoundingBoxXYZ Around(XYZ centre, double width, double height)
        {
            return new BoundingBoxXYZ
            {
                Min = new XYZ(centre.X - width / 2, centre.Y - height / 2, centre.Z),
                Max = new XYZ(centre.X + width / 2, centre.Y + height / 2, centre.Z)
            };
        }
    }

    public class Outline
    {
        internal Outline(XYZ minimumPoint)
        {
            MinimumPoint = minimumPoint;
        }

        public XYZ MinimumPoint { get; }
    }

    public class SketchPlane
    {
    }

    public enum ACADVersion { R2018 }
    public enum BuiltInCategory { OST_TitleBlocks }
    public enum BuiltInParameter { TEXT_SIZE, TEXT_BACKGROUND, TEXT_BOX_VISIBILITY, TEXT_TAB_SIZE, VIEWPORT_DETAIL_NUMBER }
    public enum ViewType { Undefined, FloorPlan, ThreeD, Legend }
    public enum ViewDuplicateOption { WithDetailing }

    public class Element
    {
        internal Dictionary<BuiltInParameter, object> Values = new Dictionary<BuiltInParameter, object>();
        internal BuiltInCategory? Category;
        internal BoundingBoxXYZ Box;
        internal Document Document;

        internal Element(Document document)
        {
            Document = document;
            document.Add(this);
        }

        public ElementId Id { get; internal set; }
        public string Name { get; set; }
        public ElementId OwnerViewId { get; internal set; }

        /// <summary>
        /// Hands back a Parameter for any built-in parameter, even one the element lacks, whereas
        /// Revit returns null in that case.
        /// </summary>
        public Parameter get_Parameter(BuiltInParameter parameter)
        {
            return new Parameter(this, parameter);
        }

        /// <summary>
        /// The view argument is ignored and the stored box comes back, which is null for elements
        /// that never got one; Revit gives the box as seen in the given view.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            return Box;
        }

        /// <summary>Adds a copy with its own id and parameter values to the document.</summary>
        internal Element Copy()
        {
            var copy = (Element)MemberwiseClone();
            copy.Values = new Dictionary<BuiltInParameter, object>(Values);
            Document.Add(copy);
            return copy;
        }
    }

    public class Parameter
    {
        private readonly Element element;
        private readonly BuiltInParameter parameter;

        internal Parameter(Element element, BuiltInParameter parameter)
        {
            this.element = element;
            this.parameter = parameter;
        }

        public bool Set(int value)
        {
            element.Values[parameter] = value;
            return true;
        }

        public bool Set(double value)
        {
            element.Values[parameter] = value;
            return true;
        }
    }

    public class ElementType : Element
    {
        internal ElementType(Document document, string name) : base(document)
        {
            Name = name;
        }

        /// <summary>
        /// A name that is already in use is accepted here, whereas Revit rejects it with an
        /// exception.
        /// </summary>
        public ElementType Duplicate(string name)
        {
            var copy = (ElementType)Copy();
            copy.Name = name;
            return copy;
        }
    }

    public class FamilySymbol : ElementType
    {
        public FamilySymbol(Document document, string name, BuiltInCategory category) : base(document, name)
        {
            Category = category;
        }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document document, FamilySymbol symbol, XYZ location, View view) : base(document)
        {
            Category = symbol.Category;
            OwnerViewId = view.Id;
            Box = BoundingBoxXYZ.Around(location, 0, 0);
        }
    }

    public class TextNoteType : ElementType
    {
        public TextNoteType(Document document, string name) : base(document, name)
        {
        }
    }

    public class TextNote : Element
    {
        private TextNote(Document document) : base(document)
        {
        }

        public string Text { get; private set; }

        /// <summary>
        /// The typeId is ignored, so the note records no type; Revit applies that text note type to
        /// the note.
        /// </summary>
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
        {
            return new TextNote(document)
            {
                OwnerViewId = viewId,
                Box = BoundingBoxXYZ.Around(position, 0, 0),
                Text = text
            };
        }
    }

    public class DWGExportOptions
    {
        public bool MergedViews { get; set; }
        public ACADVersion FileVersion { get; set; }
        public bool HideReferencePlane { get; set; }
        public bool HideScopeBox { get; set; }
    }

    public class ExportDWGSettings : Element
    {
        private readonly DWGExportOptions options;

        public ExportDWGSettings(Document document, string name, DWGExportOptions options) : base(document)
        {
            Name = name;
            this.options = options;
        }

        public DWGExportOptions GetDWGExportOptions()
        {
            return options;
        }
    }

    public class ViewSet : IEnumerable
    {
        private readonly List<View> views;

        internal ViewSet(IEnumerable<View> views)
        {
            this.views = views.ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return views.GetEnumerator();
        }
    }

    public class ViewSheetSet : Element
    {
        public ViewSheetSet(Document document, string name, params View[] views) : base(document)
        {
            Name = name;
            Views = new ViewSet(views);
        }

        public ViewSet Views { get; }
    }

    public class View : Element
    {
        /// <summary>The size a viewport of this view takes on a sheet.</summary>
        internal readonly double Width, Height;

        public View(Document document, string name, ViewType viewType, double width, double height) : base(document)
        {
            Name = name;
            ViewType = viewType;
            Width = width;
            Height = height;
        }

        public ViewType ViewType { get; }

        /// <summary>
        /// Only the view element is copied and it keeps its name; with WithDetailing, Revit also
        /// copies the view's detail elements and gives the copy a unique name.
        /// </summary>
        public ElementId Duplicate(ViewDuplicateOption option)
        {
            return Copy().Id;
        }
    }

    public class ViewSheet : View
    {
        private ViewSheet(Document document) : base(document, null, ViewType.Undefined, 0, 0)
        {
        }

        public string SheetNumber { get; set; }

        /// <summary>A new sheet with one title block of the given type at the origin.</summary>
        public static ViewSheet Create(Document document, ElementId titleBlockTypeId)
        {
            var sheet = new ViewSheet(document);
            document.Create.NewFamilyInstance(XYZ.Zero, (FamilySymbol)document.GetElement(titleBlockTypeId), sheet);
            return sheet;
        }

        public ISet<ElementId> GetAllPlacedViews()
        {
            return new HashSet<ElementId>(new FilteredElementCollector(Document).OfClass(typeof(Viewport))
                .Cast<Viewport>().Where(viewport => viewport.SheetId == Id).Select(viewport => viewport.ViewId));
        }
    }

    public class ViewSchedule : View
    {
        public ViewSchedule(Document document, string name, double width, double height)
            : base(document, name, ViewType.Undefined, width, height)
        {
        }
    }

    public class Viewport : Element
    {
        private Viewport(Document document) : base(document)
        {
        }

        public ElementId SheetId { get; private set; }
        public ElementId ViewId { get; private set; }

        public Outline GetBoxOutline()
        {
            return new Outline(Box.Min);
        }

        /// <summary>Places the view on the sheet centred on the point.</summary>
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            var view = (View)document.GetElement(viewId);
            return new Viewport(document)
            {
                SheetId = viewSheetId,
                ViewId = viewId,
                OwnerViewId = viewSheetId,
                Box = BoundingBoxXYZ.Around(point, view.Width, view.Height)
            };
        }
    }

    public class ScheduleSheetInstance : Element
    {
        private ScheduleSheetInstance(Document document) : base(document)
        {
        }

        public ElementId ScheduleId { get; private set; }
        public bool IsTitleblockRevisionSchedule { get; }

        /// <summary>Places the schedule on the sheet centred on the point.</summary>
        public static ScheduleSheetInstance Create(Document document, ElementId viewSheetId, ElementId scheduleId, XYZ origin)
        {
            var schedule = (ViewSchedule)document.GetElement(scheduleId);
            return new ScheduleSheetInstance(document)
            {
                OwnerViewId = viewSheetId,
                ScheduleId = scheduleId,
                Box = BoundingBoxXYZ.Around(origin, schedule.Width, schedule.Height)
            };
        }
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation)
        {
            var element = document.GetElement(elementId);
            element.Box = new BoundingBoxXYZ { Min = element.Box.Min + translation, Max = element.Box.Max + translation };
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document)
        {
            elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            elements = elements.Where(type.IsInstanceOfType);
            return this;
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            elements = elements.Where(element => element.Category == category);
            return this;
        }

        public FilteredElementCollector WhereElementIsElementType()
        {
            elements = elements.Where(element => element is ElementType);
            return this;
        }

        /// <summary>Enumerates a snapshot, so elements may be added while it is walked.</summary>
        public IEnumerator<Element> GetEnumerator()
        {
            return elements.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Transaction : IDisposable
    {
        private bool started;

        public Transaction(Document document)
        {
        }

        /// <summary>
        /// Start, Commit and RollBack only flip a flag and return nothing, while Revit's return a
        /// TransactionStatus; edits also take effect here with no open transaction, where Revit
        /// throws.
        /// </summary>
        public void Start(string name)
        {
            started = true;
        }

        public void Commit()
        {
            started = false;
        }

        /// <summary>
        /// Changes made since Start are kept, unlike Revit, which discards them.
        /// </summary>
        public void RollBack()
        {
            started = false;
        }

        public bool HasStarted()
        {
            return started;
        }

        public void Dispose()
        {
            started = false;
        }
    }

    public class TransactionGroup : Transaction
    {
        public TransactionGroup(Document document) : base(document)
        {
        }

        /// <summary>
        /// Only clears the flag; Revit merges the group's committed transactions into one undo
        /// step.
        /// </summary>
        public void Assimilate()
        {
            Commit();
        }
    }

    public class ElementSet
    {
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document)
        {
            this.document = document;
        }

        public DB.FamilyInstance NewFamilyInstance(DB.XYZ location, DB.FamilySymbol symbol, DB.View specView)
        {
            return new DB.FamilyInstance(document, symbol, location, specView);
        }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }

    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, DB.ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
        }

        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public UIDocument(DB.Document document)
        {
            Document = document;
        }

        public DB.Document Document { get; }
    }
}
