// Stand-in for the commercial ComponentOne 3-D chart (C1.Win.C1Chart3D), not available here:
// the enumerations, with only the values the program uses.
namespace C1.Win.C1Chart3D
{
    public enum AlignHorzEnum { Left, Center }
    public enum AlignVertEnum { LabelCenter }
    public enum AnnotationMethodEnum { Values, ValueLabels }
    public enum AttachMethodEnum { Absolute, DataIndex }
    public enum BorderStyleEnum { None, Single, Solid, Dotted, Rounded }
    public enum Chart3DTypeEnum { Surface, Bar, Marker }
    public enum ColorSetEnum { Rainbow, EightClasses }
    public enum LabelCompassEnum { C, North, NorthEast, East, SouthEast, SouthWest }
    public enum PreviewMethodEnum { NoPreview, FastPreview, Wireframe }
    public enum View3DEnum { None, Box, Planar, PoorPerspective, Full, Gnomon }
    public enum ZoneMethodEnum { InnerZones }
    public enum SymbolShapeEnum { Circles, Sphere, Squares, Diamonds, Triangle, Heptagons, Exes, Asterisks }
}
