// own-types.cs: companion of ../own-gaps.md. SHAPES ONLY, NO BEHAVIOUR: every member here must do its real work before it is called done.
// These declarations, with the engine shapes beside them, compile with src/ on net10.0 once
// (1) the duplicate "#region edit data / edit scene data" block at the top of EditSceneHandler.cs is dropped and
// (2) the alias members listed in own-gaps.md §4 are added to the enums in OX_Interface.cs.
// Names marked /*invented*/ are never spelled in src (only their members are); choose freely.
// Namespaces: where src fixes it (qualified use) it is used here; otherwise the type is put in the
// global namespace, which every caller can see (see own-gaps.md for the allowed alternatives).
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
namespace PriveLio {
  public class InventoryItem { public string id; public bool consumable; }
  public static class Wallet { public static int GetItemCount(string id)=>0; public static void Gain(string id, int n, object from = null){} public static void Use(string id, int n){} public static void Save(){} public static bool IsValid()=>true; public static Action<InventoryItem,int> itemChangedCallback; public static List<InventoryItem> inventory; }
  public static class Profile { public static bool IsEnableCheat; }




}
namespace PriveLio.Diagnostics { public static class Debugger { public static void Assert(bool c, string m){} } }

namespace PriveLio.Context { }
namespace PriveLio.Data { }
namespace PriveLio.Component { }
namespace PriveLio.Extension { }
namespace PriveLio.EventSystem { }
namespace PriveLio.Logic.Tutorial { }
namespace Data {
  public class Root { public static Root Data; public LevelData[] levelData; public LevelData currentLevel; public GameDataC gamedata; public TutorialDataC tutorialdata; public OptionsC options; public int LastLevel()=>0; }
  public class GameDataC /*invented*/ { public GameRecord record; public void SaveContext(){} }
  public class GameRecord /*invented*/ { public int crownLevel; public bool isPlaying, isLastLevelPlay, isCrownUnlock; public List<PostSystem> postSystem; public List<DailySystem> dailySystem; public GemHuntRec gemHunt; public int treasureCount, firerocketCount, cubeCount, bombCount; }
  public class GemHuntRec /*invented*/ { public int clearCount; public bool isRecive; public string date; }
  public class TutorialDataC /*invented*/ { public TutorialRecord record; public void SaveContext(){} }
  public class TutorialRecord /*invented*/ { public bool isUnlockHammer, isUnlockFirerocketRow, isUnlockFirerocketCol, isUnlockCrystalCube, isUnlockBrush, isFirstSession, isReviewed, isFirstHeartZero; public int ratePopupCount; }
  public class OptionsC /*invented*/ { public OptionsRecord record; public void SaveContext(){} }
  public class OptionsRecord /*invented*/ { public bool sfx, bgm, notice; }
  public class LevelData { public int stage; public string author; public int touchLimit; public int dynamicRate; public int[] rate, easyRate; public CascadeInfo cascadeInfo; public MissionInfo[] missionInfo; public SpawnInfo[] spawnInfo; public BlockInfo[] blockInfo; public LayerInfo[] layerInfo; public LevelRecord record; public void SaveContext(){} }
  public class LevelRecord /*invented*/ { public bool isClear, locked, isShowTutorial; public int failCount; }
  public class BlockInfo { public BlockInfo(){} public BlockInfo(int a, int b, int c, int d){} public int blockType, blockColor, detailType, blockLife; }
  public class LayerInfo { public LayerInfo(){} public LayerInfo(int t){} public int layerType, layerLife; }
  public class CascadeInfo { public bool isCascade; public int spawnRate; public int[] rate; }
  public class MissionInfo { public int missionType, type, blockColor, detailType, missionCount, blockLife; }
  public class SpawnInfo { public int blockType, detailType, blockColor, blockLife, max, min, spawnCount, interval; public int[] cols; }
  public class PostSystem { public string itemId; public int itemCount; public string message; }
  public class DailySystem { public string itemId; public int itemCount; }
  public static class DwattLogEvent { public static string Log(LevelData l)=>null; } }
namespace BMCommon { public static class BMTool { public static float ConvertMillimeterToWorldLength(Camera c, float mm)=>0; public static float ConvertPixelToWorldLength(Camera c, float px)=>0; public static int GetUniqueIndex(int n)=>0; } public class DataContainer { public static Data.Root Data; } }
namespace DWUtil { }
namespace DWUtil.Logic { }
namespace DWUtil.GposSystem { }
namespace DWUtil.Extension { }
namespace Game { }
public interface IWidget {}
public class Point { public Point(int x, int y){} public int x, y; }
public class SingletonMonoBehaviour<T> : UnityEngine.MonoBehaviour where T : MonoBehaviour { public static T Instance; protected virtual void Awake(){} protected bool IsValid()=>true; }
public class BMRecycler : UnityEngine.MonoBehaviour {}
public class DataContainer<T> { public static T Data; public static string GetPostfix()=>null; public static void SetPostfix(string s){} }
public static class Coordinate { public static int width, height; public static float sizeX, sizeY, size; public static Vector3 PuzzleToWorld(Point p)=>default; public static Vector3 PuzzleToWorld(float x, float y)=>default; public static Point WorldToPuzzle(Vector3 v)=>null; }
public static class BMSoundHelper { public static bool EnableSFX; public static void Play(string name, bool isLoop = false, float volume = 1f){} public static void PlayBGM(string n, int ch, bool loop, bool fade){} public static void StopBGM(int ch, bool fade, float t){} public static void SetMaxChannelForClip(string n, int max){} }
public static class Scene { public static void ChangeTo(string name, object param = null){} public static void ClearHistory(){} public static void ClosePopup(string name, object result = null){} public static bool EnableAndroidEscapeEvent; public static GameObject FindSceneRoot(GameObject g)=>null; public static Bounds GetBound(GameObject g)=>default; public static void Lock(bool b, string msg = null){} public static void Unlock(){} public static void QueuePopup(string name, object param = null, Action<object> onClose = null){} public static void ShowPopup(string name, object param = null, Action<object> onClose = null){} }
public static class Widget { public static T Create<T>() where T : Component =>null; }
public static class BMPool { public static T GetItem<T>(string name, Transform parent = null) where T : Component =>null; public static void Abandon(GameObject g){} public static void WarmUpItem(string name, int n){} }
public static class JsonFileSystem { public static bool HasVaileFileSystem()=>false; public static void SetFileSystem(object fs){} public static string Read(string name)=>null; }
public class ResourceFileSystem {}
public class TaskRunner { public static TaskRunner Instance; public void Run(IEnumerator e){} }
public static class TaskManager { public static void DoNextFrame(Action a, int frames){} }
