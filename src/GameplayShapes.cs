// GameplayShapes.cs: SHAPES ONLY, NO BEHAVIOUR (see ../shared/gaps/own-gaps.md). Each must be written for real in its own file, then dropped from here.
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
public enum UseItem { NONE, DRILL, ROW, COL, BRUSH, POP, BOOSTER_COLROW, BOOSTER_BOMB, BOOSTER_POP }
public class PuzzleMission : MonoBehaviour { public Data.MissionInfo missionInfo; public int RemainCount; public void Init(Data.MissionInfo m){} public bool IsSuccess()=>false; public bool IsButterflyMission()=>false; public bool IsCheckMission(Data.BlockInfo b)=>false; public bool IsCheckMission(Data.LayerInfo l)=>false; public void IncreaseBubbleMission(int n){} public void IncreaseIceMission(){} public void SetBathMission(PuzzleMission m){} public void UpdateMission(Data.BlockInfo b, Vector3 p){} public void UpdateMission(Data.BlockInfo b, Vector3 p, Vector3 q, float d = 0){} public void UpdateMission(Data.LayerInfo b, Vector3 p, Vector3 q){} }
public class BezierSpline : UnityEngine.MonoBehaviour { public void AddCurve2(Vector3 p){} public int CurveCount; public Vector3 GetPointByDistance(float d)=>default; public void RemoveCurve(){} }
public class BannerAnchor : MonoBehaviour { public static bool BannerActive; public void UpdatePosition(){} }
public enum MoveDirectionType { NONE, DOWN }
public enum TutorialType { BLOCK, BLOCKTYPE, ITEM, LAYERTYPE, MISSION, POINT, SWIPE }
public enum TouchType { ALL, BUTTON, INTERACTION }
public interface PuzzleCtrlInterface { UnityEngine.Transform transform { get; } }
public class PopupAnimation : UnityEngine.MonoBehaviour { public DIRECTION ShowDirection, CloseDirection; }
public enum ItemType { ITEM_NONE, BATH, BED_BLOCKER_DECO_MIDDLE, BED_BLOCKER_DECO_VERTICAL, BELL_BASKET_BLOCKER_DECO, BLOCKER_TILE_BLOCKER, BROOCH, BUBBLE_POTION, BUNNY, BUTTERFLY, CHAMELEON, COLOR_POTION, CRYSTAL, GOLDENROSE, HARP, HAT, HONEY, HONEYJAR, HONEY_EMPTY, ICE, LAMP, LUGGAGE, MANDRAKE, METALBOX, MIRROR_OFF, MIRROR_ON, OWLCANDLE, POTION, QUARTZ, TILE }
public enum ColorType { RANDOM, BLUE, RED, PINK, YELLOW, GREEN, ORANGE }
public enum kBlockType { BOMB, COLOR, DOUBLEBLOCK, OBSTACLE, SPECIAL }
public static class PuzzleCtrlEventHandler { public static Action onPuzzlePrevClear; public static Action<int,int,PuzzleMission[]> onPuzzleClear; public static Action<GameOver,PuzzleMission[]> onPuzzleFail; public static Action<int> onRemainCount, onTouchCount; public static Action<UseItem,bool> onUseItem; }
public enum RateType { CLOSE, LOVE, NOTREALLY, REALLY }
public enum BlockLayer { NONE, DEFAULT, DUST }
public static class GemToolMesh { public static Mesh CreateBoundMeshFromBlocks(Point[] blks, Vector2 scale, float a, float b, float c, float d, LineOffset o1, LineOffset o2, Transform t, bool f)=>null; public static Mesh CreateBoundMeshFromRect(Rect rc, float a, float b, float c, LineOffset o)=>null; }
public enum BlockMission { PIECEMISSION }
namespace Data { public enum BlockCrush { BUTTER_FLY, CHEESE, CHOCO_POT, COLOR_POP, CONCHSHELL, CRUSH_ICE, CRYSTAL, FISSH_BAG, FIVE_BY_FIVE_ROOT, FOUR_BY_FOUR_ROOT, HEART, ICECREAM, JAM, LOTUS_POD, MAGIC_BALL, MANDRAKE, OZ_11, OZ_12, OZ_16, OZ_17, OZ_21, OZ_22, OZ_36, OZ_38, OZ_39, ROLLINGPIN, ROLLING_PIN_CANDY, ROLLING_PIN_JAM, ROLLING_PIN_ROUND_LOLLIPOP, ROUND_LOLLIPOP, STRAW, TWO_BY_TWO_ROOT, WATERMELON_ICE } }
namespace Data { public enum BlockOne { CHERRY, CHERRY_GOLD, CHERRY_SYRUP } public static class TOUCHTYPE { public const TouchType TOUCH = TouchType.INTERACTION; } public enum MISSIONTYPE { BLOCK, LAYER } public enum BLOCKTYPE { COLOR, ITEM, SINKER, BLOCKER, ITEMMAKER } }
public enum kSpecialBlockType { BLACKHOLE, BROOCH, BUBBLEPOT, BUTTERFLYCHEST, CHAMELEON, COLORBOX, COLORPOTION, COLORPOTION2, COLORSILVERCUP, CRYSTALBALL, GOLDENROSE, HAT, HONEY, MANDRAKE, MIRROR_OFF, MIRROR_ON, SILVERCUP, TEAPOT, THUNDERBIRD, UNKNOWN }
public enum kBombBlockType { BLUE, BOMB, RED }
public enum kObstacleBlockType { SUPERROCK }
public enum MissionType { BLOCK, FIELD, ITEM, LAYER }
public enum SpecialItem { COL, ROW, BOMB, COLOR }
public static class BlockMoveType { public const MoveDirectionType NONE = MoveDirectionType.NONE, NORMAL = MoveDirectionType.NONE; }
