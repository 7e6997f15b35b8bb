using System;

/// <summary>
/// Puzzle events. Plain delegate fields, not events: PuzzleCtrl raises them from outside this class
/// and the play scene adds and removes its handlers.
/// </summary>
public static class PuzzleCtrlEventHandler
{
    public static Action onPuzzlePrevClear;
    public static Action<int, int, PuzzleMission[]> onPuzzleClear;
    public static Action<GameOver, PuzzleMission[]> onPuzzleFail;
    public static Action<int> onRemainCount;
    public static Action<int> onTouchCount;
    public static Action<UseItem, bool> onUseItem;
}

public interface PuzzleCtrlInterface
{
    UnityEngine.Transform transform { get; }
}
