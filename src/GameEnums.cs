/// <summary>
/// Enums the scripts use beside OX_Interface.cs. Several are other names for the values stored in
/// level files (BlockType, BlockColor, BlockItem, BlockBlocker, LayerType), so each member equals
/// the value it stands for.
/// </summary>
public enum UseItem
{
    NONE,
    DRILL,
    ROW,
    COL,
    BRUSH,
    POP,
    BOOSTER_COLROW,
    BOOSTER_BOMB,
    BOOSTER_POP
}

/// <summary>
/// The tutorial table writes INTERACTION where the popup tests ALL, so both name one value.
/// </summary>
public enum TouchType
{
    BUTTON,
    INTERACTION,
    ALL = INTERACTION
}

/// <summary>
/// The table writes POINT (a Point[] target); the popup tests BLOCK and the play scene SWIPE for
/// the same steps, so the three are one value.
/// </summary>
public enum TutorialType
{
    POINT,
    BLOCKTYPE,
    ITEM,
    LAYERTYPE,
    MISSION,
    BLOCK = POINT,
    SWIPE = POINT
}

/// <summary>
/// The HavingFun popup answers LOVE and the main scene tests REALLY for the rate path.
/// </summary>
public enum RateType
{
    CLOSE,
    LOVE,
    NOTREALLY,
    REALLY = LOVE
}

public enum MoveDirectionType
{
    NONE,
    DOWN
}

/// <summary>
/// Compared with BlockHandler.moveType, a MoveDirectionType: both names mean "at rest".
/// </summary>
public static class BlockMoveType
{
    public const MoveDirectionType NONE = MoveDirectionType.NONE;
    public const MoveDirectionType NORMAL = MoveDirectionType.NONE;
}

/// <summary>
/// BLOCK and FIELD are compared with missionType (1 = piece mission, 2 = layer mission); ITEM is
/// compared with the mission's type, the blocker block type.
/// </summary>
public enum MissionType
{
    BLOCK = 1,
    FIELD = 1,
    LAYER = 2,
    ITEM = BlockType.BLOCKER
}

public enum BlockMission
{
    PIECEMISSION = 1
}

/// <summary>
/// Written to layerType: a landed bubble leaves a BUBBLE layer.
/// </summary>
public enum BlockLayer
{
    NONE = LayerType.NONE,
    DEFAULT = LayerType.BUBBLE,
    DUST = LayerType.DUSTMAN
}

/// <summary>
/// Editor names for BlockColor; the rate arrays are indexed by colour - 1.
/// </summary>
public enum ColorType
{
    RANDOM = BlockColor.RANDOM,
    BLUE = BlockColor.BLUE,
    RED = BlockColor.RED,
    PINK = BlockColor.PINK,
    YELLOW = BlockColor.YELLOW,
    GREEN = BlockColor.GREEN,
    ORANGE = BlockColor.ORANGE
}

/// <summary>
/// Editor names for the blocker detailType. Two names cross: BUBBLE_POTION is the second colour
/// potion (editor button "ColorPotion2") and BLOCKER_TILE_BLOCKER is the bubble potion.
/// </summary>
public enum ItemType
{
    ITEM_NONE = BlockBlocker.MAGICBALL,
    TILE = BlockBlocker.TILE,
    OWLCANDLE = BlockBlocker.OWLCANDLE,
    ICE = BlockBlocker.ICE,
    BROOCH = BlockBlocker.BROOCH,
    CHAMELEON = BlockBlocker.CHAMELEON,
    GOLDENROSE = BlockBlocker.GOLDENROSE,
    POTION = BlockBlocker.POTION,
    LUGGAGE = BlockBlocker.LUGGAGE,
    BUNNY = BlockBlocker.BUNNY,
    QUARTZ = BlockBlocker.QUARTZ,
    HAT = BlockBlocker.HAT,
    MIRROR_ON = BlockBlocker.MIRRORON,
    MIRROR_OFF = BlockBlocker.MIRROROFF,
    BED_BLOCKER_DECO_VERTICAL = BlockBlocker.CUSHION,
    MANDRAKE = BlockBlocker.MANDRAKE,
    COLOR_POTION = BlockBlocker.COLORPOTION,
    HONEY = BlockBlocker.HONEY,
    HONEY_EMPTY = BlockBlocker.HONEYEMPTY,
    BED_BLOCKER_DECO_MIDDLE = BlockBlocker.OWLCANDLEBIG,
    BUBBLE_POTION = BlockBlocker.COLORPOTION2,
    METALBOX = BlockBlocker.METALBOX,
    HONEYJAR = BlockBlocker.HONEYJAR,
    HARP = BlockBlocker.HARP,
    BELL_BASKET_BLOCKER_DECO = BlockBlocker.COLORPOT,
    CRYSTAL = BlockBlocker.CRYSTAL,
    LAMP = BlockBlocker.LAMP,
    BUTTERFLY = BlockBlocker.BUTTERFLY,
    BLOCKER_TILE_BLOCKER = BlockBlocker.BUBBLEPOTION,
    BATH = BlockBlocker.BATH
}

/// <summary>
/// Editor names for BlockItem; COLOR is the crystal (POP).
/// </summary>
public enum SpecialItem
{
    COL = BlockItem.COL,
    ROW = BlockItem.ROW,
    BOMB = BlockItem.BOMB,
    COLOR = BlockItem.POP
}

/// <summary>
/// BlockHandler's names for blockType. OBSTACLE names no stored type and gets a value no level
/// holds.
/// </summary>
public enum kBlockType
{
    COLOR = BlockType.NORMAL,
    BOMB = BlockType.ITEM,
    SPECIAL = BlockType.BLOCKER,
    DOUBLEBLOCK = BlockType.CASCADE,
    OBSTACLE = 5
}

/// <summary>
/// BlockHandler's names for the blocker detailType, matched by the child effect each one builds.
/// BLACKHOLE, THUNDERBIRD, CRYSTALBALL and UNKNOWN only hide the base sprite and have no effect of
/// their own, so they get values no level holds.
/// </summary>
public enum kSpecialBlockType
{
    BROOCH = BlockBlocker.BROOCH,
    CHAMELEON = BlockBlocker.CHAMELEON,
    GOLDENROSE = BlockBlocker.GOLDENROSE,
    SILVERCUP = BlockBlocker.POTION,
    TEAPOT = BlockBlocker.BUNNY,
    HAT = BlockBlocker.HAT,
    MIRROR_ON = BlockBlocker.MIRRORON,
    MIRROR_OFF = BlockBlocker.MIRROROFF,
    MANDRAKE = BlockBlocker.MANDRAKE,
    COLORSILVERCUP = BlockBlocker.COLORPOTION,
    COLORPOTION = BlockBlocker.COLORPOTION,
    HONEY = BlockBlocker.HONEY,
    COLORPOTION2 = BlockBlocker.COLORPOTION2,
    COLORBOX = BlockBlocker.COLORPOT,
    BUTTERFLYCHEST = BlockBlocker.BUTTERFLY,
    BUBBLEPOT = BlockBlocker.BUBBLEPOTION,
    BLACKHOLE = 100,
    THUNDERBIRD,
    CRYSTALBALL,
    UNKNOWN
}

/// <summary>
/// Item detailType under blockType ITEM: the blue rocket stands upright (column), the red one is
/// turned (row).
/// </summary>
public enum kBombBlockType
{
    BLUE = BlockItem.COL,
    RED = BlockItem.ROW,
    BOMB = BlockItem.BOMB
}

public enum kObstacleBlockType
{
    SUPERROCK
}
