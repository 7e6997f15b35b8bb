namespace Data
{
    /// <summary>
    /// BlockGrid's names for the blocker detailType (blockType CRUSH = BLOCKER). Each is mapped to
    /// the BlockBlocker whose behaviour the grid code gives it: fixed in place, hit from the side,
    /// hit only on a colour match, immune to blasts, 2x2 root or neighbour (a *_ROOT name is the
    /// neighbour cell that leads to its root). OZ_17 matches no blocker left and gets a value no
    /// level holds. HONEYEMPTY and OWLCANDLE have no name here: they fall and only blasts hit them.
    /// </summary>
    public enum BlockCrush
    {
        MAGIC_BALL = BlockBlocker.MAGICBALL,
        STRAW = BlockBlocker.TILE,
        CONCHSHELL = BlockBlocker.ICE,
        JAM = BlockBlocker.BROOCH,
        FISSH_BAG = BlockBlocker.CHAMELEON,
        ROUND_LOLLIPOP = BlockBlocker.GOLDENROSE,
        OZ_11 = BlockBlocker.POTION,
        OZ_12 = BlockBlocker.POTIONNEIGHBOR,
        HEART = BlockBlocker.LUGGAGE,
        OZ_22 = BlockBlocker.BUNNY,
        COLOR_POP = BlockBlocker.QUARTZ,
        ROLLINGPIN = BlockBlocker.HAT,
        OZ_38 = BlockBlocker.MIRRORON,
        OZ_39 = BlockBlocker.MIRROROFF,
        CHOCO_POT = BlockBlocker.CUSHION,
        MANDRAKE = BlockBlocker.MANDRAKE,
        OZ_16 = BlockBlocker.COLORPOTION,
        TWO_BY_TWO_ROOT = BlockBlocker.COLORPOTIONNEIGHBOR,
        ICECREAM = BlockBlocker.HONEY,
        ROLLING_PIN_CANDY = BlockBlocker.OWLCANDLEBIG,
        ROLLING_PIN_JAM = BlockBlocker.OWLCANDLEBIGNEIGHBOR,
        OZ_21 = BlockBlocker.COLORPOTION2,
        FIVE_BY_FIVE_ROOT = BlockBlocker.COLORPOTION2NEIGHBOR,
        CHEESE = BlockBlocker.METALBOX,
        OZ_36 = BlockBlocker.HONEYJAR,
        ROLLING_PIN_ROUND_LOLLIPOP = BlockBlocker.HARP,
        LOTUS_POD = BlockBlocker.COLORPOT,
        CRYSTAL = BlockBlocker.CRYSTAL,
        WATERMELON_ICE = BlockBlocker.LAMP,
        BUTTER_FLY = BlockBlocker.BUTTERFLY,
        CRUSH_ICE = BlockBlocker.BUBBLEPOTION,
        FOUR_BY_FOUR_ROOT = BlockBlocker.BATH,
        OZ_17 = 117
    }

    /// <summary>
    /// BlockGrid's names for the sinker detailType (blockType ONE = SINKER).
    /// </summary>
    public enum BlockOne
    {
        CHERRY = BlockSinker.SMALLSINKER,
        CHERRY_GOLD = BlockSinker.BIGSINKER,
        CHERRY_SYRUP = BlockSinker.BIGSINKERNEIGHBOR
    }

    /// <summary>
    /// Compared with a tutorial step's TouchType: a touch step is an interaction step.
    /// </summary>
    public static class TOUCHTYPE
    {
        public const TouchType TOUCH = TouchType.INTERACTION;
    }

    public enum MISSIONTYPE
    {
        BLOCK = 1,
        LAYER = 2
    }

    /// <summary>
    /// Compared with a mission's type. ITEMMAKER is the cascade block, which the log names by
    /// colour like a colour block.
    /// </summary>
    public enum BLOCKTYPE
    {
        COLOR = BlockType.NORMAL,
        ITEM = BlockType.ITEM,
        SINKER = BlockType.SINKER,
        BLOCKER = BlockType.BLOCKER,
        ITEMMAKER = BlockType.CASCADE
    }
}
