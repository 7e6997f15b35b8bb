/// <summary>
/// Shared enums, callback delegate shapes and scene, popup, overlay and scroll handler interfaces
/// for the game. Many enums give a second name to an existing value, and those names are the same
/// value at runtime.
/// </summary>
public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}

public enum BlockAction {
	ACTION,
	NONACTION,
	/// <summary>
	/// NONE is 0, the same value as ACTION, so a check for NONE also matches ACTION.
	/// </summary>
	NONE = ACTION
}

public enum BlockBlocker {
	MAGICBALL,
	TILE,
	OWLCANDLE,
	ICE,
	/// <summary>
	/// Values continue counting from each explicit number, so GOLDENROSE is 8 and BATH is 38; the
	/// values 4, 6, 15, 18, 30 and 39 have no name.
	/// </summary>
	BROOCH = 5,
	CHAMELEON = 7,
	GOLDENROSE,
	POTION,
	POTIONNEIGHBOR,
	LUGGAGE,
	BUNNY,
	QUARTZ,
	HAT,
	MIRRORON = 16,
	MIRROROFF,
	CUSHION = 19,
	MANDRAKE,
	COLORPOTION,
	COLORPOTIONNEIGHBOR,
	HONEY,
	HONEYEMPTY,
	OWLCANDLEBIG,
	OWLCANDLEBIGNEIGHBOR,
	COLORPOTION2,
	COLORPOTION2NEIGHBOR,
	METALBOX,
	HONEYJAR = 31,
	HARP,
	COLORPOT,
	CRYSTAL,
	LAMP,
	BUTTERFLY,
	BUBBLEPOTION,
	BATH,
	GAS = 40,
	ROCKETCOVER,
}

public enum BlockBombStatus {
	NONE,
	TARGET
}

public enum BlockColor {
	RANDOM,
	BLUE,
	RED,
	PINK,
	YELLOW,
	GREEN,
	ORANGE,
	/// <summary>
	/// NONE is 0 like RANDOM, so the two cannot be told apart.
	/// </summary>
	NONE = RANDOM
}

public enum BlockItem {
	NONE,
	COL,
	ROW,
	BOMB,
	POP,
	COLROW, 
	BIGCOLROW,
	BIGBOMB,
	EXTENDCOLROW,
	EXTENDBOMB,
	BIGPOP,
	SWAN,
	/// <summary>
	/// BLOCK is 0 like NONE.
	/// </summary>
	BLOCK = NONE,
	/// <summary>
	/// BROOCH (5) and CHAMELEON (7) reuse the BlockBlocker numbers, so they equal COLROW and
	/// BIGBOMB here.
	/// </summary>
	BROOCH = BlockBlocker.BROOCH,
	CHAMELEON = BlockBlocker.CHAMELEON,
}

public enum BlockSinker {
	SMALLSINKER,
	BIGSINKER,
	BIGSINKERNEIGHBOR
}

public enum BlockSinkerDirection {
	NONE,
	DOWN,
}

public enum BlockStatus {
	NONE,
	DESTROY,
	HOLD
}

public enum BlockStatusChange {
	NONE,
	CHANGE
}

public enum BlockType {
	NONE,
	NORMAL,
	ITEM,
	SINKER,
	BLOCKER,
	/// <summary>
	/// CASCADE is 8, not 5; each name below is another name for one of the five main values.
	/// </summary>
	CASCADE = 1<<3,
	Normal = NORMAL,
	RANDOM = NORMAL,
	BLOCK = NORMAL,
	SPECIAL_ITEM = ITEM,
	COMPOSE = ITEM,
	ONE = SINKER,
	INVISIBLE = SINKER,
	CRUSH = BLOCKER,
	SKULL = BLOCKER,
	FIELDCASCADE = CASCADE,
	DUST = CASCADE
}

public enum ButterflyStatus {
	NONE,
	DESTROY
}

/// <summary>
/// Four delegate shapes with zero to three arguments, none returning a value.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum ChestType {
	STARCHEST,
	GEMHUNT,
}

public enum ComposesNormalLevel {
	/// <summary>
	/// All three members are 0.
	/// </summary>
	COLROW = 0,
	BOMB = 0,
	POP = 0,
}

public enum CrystalStatus {
	NONE,
	CHANGE
}

public enum DIRECTION {
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM
}

public enum EditType {
	LAYER,
	BLOCK,
	DIRECTION,
}

public enum GameOver {
	TOUCHLIMIT,
	/// <summary>
	/// Value 1 has no name; EXITGAME is 3 and CLEAR is 4.
	/// </summary>
	NOTOUCHBLOCK = 2,
	EXITGAME,
	CLEAR
}

public interface IAnimationHandler {
	/// <summary>
	/// Show and hide are iterators, so a caller advances them step by step, for example as Unity
	/// coroutines.
	/// </summary>
	System.Collections.IEnumerator CoShowAnimation();
	System.Collections.IEnumerator CoHideAnimation();
}

public interface IGameScene : IHandlerBase {
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IHandlerBase {
	void DoDataExchange();
}

public interface IPopupWnd : IHandlerBase {
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IScrollLevel : IScrollPage {
	/// <summary>
	/// Implementations must assign enable before returning.
	/// </summary>
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, UnityEngine.GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface IScrollPage {
	void OnChangedPage(tk2dUIScrollPage scrollPage, UnityEngine.GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, UnityEngine.GameObject page, int pageIndex);
}

public interface IUIOverlay : IHandlerBase {
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}

public enum ItemUnlockLevelB {
	DRILL = 10,
	ROW = 13,
	/// <summary>
	/// These unlock levels differ from ItemUnlockLevel only in COL, 18 against 17.
	/// </summary>
	COL = 18,
	BRUSH = 20,
	POP = 25
}

public enum ItemUnlockLevel {
	DRILL = 10,
	ROW = 13,
	COL = 17,
	BRUSH = 20,
	POP = 25
}

public enum LOG_FROM {
	STAGE_CLEAR,
	CONTINUE,
	DAILY_REWARD,
	READY,
	ON_PLAYING,
	BUY_HEART,
	BUY_ITEM,
	PLAY_STAR_CHEST,
	FROM_POST,
	WELCOME_BACK,
}

public enum LOG_ITEM {
	NONE,
	COIN,
	BOOSTER_COLROW,
	BOOSTER_BOMB,
	BOOSTER_POP,
	ITEM_DRILL,
	ITEM_ROW,
	ITEM_COL,
	ITEM_BRUSH,
	ITEM_POP,
	STAR,
	HEART,
}

public enum LOG_TYPE {
	SUPPLY,
	CONSUMPTION,
}

public enum LayerAction {
	NONE,
	BUBBLE,
}

public enum LayerType {
	NONE,
	BUBBLE,
	CAGE,
	EMPTY,
	LOCK,
	UNLOCK,
	DUSTMAN,
	CAGEAROUND,
	/// <summary>
	/// Each name from here on is another name for one of the values above.
	/// </summary>
	CAGE_AROUND = CAGEAROUND,
	DUST = DUSTMAN,
	TRAP = LOCK,
	TRAP1 = LOCK,
	TRAP_BROCKEN = UNLOCK,
	TRAP2 = UNLOCK,
	UFO = EMPTY
}

public enum LineOffset {
	Centered,
	Inner,
	Outer,
}

public enum LocaleType
{
	EN,
	SE,
	DK,
	NO,
	DE,
	/// <summary>
	/// MAX_LOCALE is 5, the number of locales, so it serves as an array size or loop bound.
	/// </summary>
	MAX_LOCALE
};

public enum MandrakeStatus {
	NONE,
	CHANGE
}
