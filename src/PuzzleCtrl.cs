/*
 * Runs one level of a tap-to-match puzzle on a Unity board. LoadLevel resets per-level state,
 * builds layers and blocks through the BlockGrid, sets up the missions and starts CoStart, which
 * waits for SetCloseReadyRibbon before it applies crown and booster conversions and unlocks touch.
 * Each accepted tap starts CoTouch, which sets touchBlocker while a match, an item chain or a
 * power-up resolves, refills the board with CoMoveBlock and CoMoveRemainBlock, runs the obstacle
 * turns, and then checks the missions for clear, fail or reshuffle. DestoryBlock and DestoryLayer
 * are the shared damage path for block life, mission counts and cage or bubble rules. Results
 * leave through static PuzzleCtrlEventHandler callbacks, and the coroutines share fields such as
 * useItem, touchLimit and iceCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;
using BMCommon;
using PriveLio.Diagnostics;
using Spine.Unity;

public class PuzzleCtrl : MonoBehaviour, PuzzleCtrlInterface
{
	#region Variables
	/// <summary>
	/// Spine skeleton switched between the idle and clear animations. Start subscribes
	/// OnCompleteLillyAnimator to its Complete event, which returns it to idle after the clear
	/// animation.
	/// </summary>
	public SkeletonAnimation lillyAnimator;
	/// <summary>
	/// Up to four mission widgets. SetMission enables the first missionInfo.Length of them, and
	/// every mission loop in this class indexes this array with the missionInfo index, so the two
	/// must stay aligned.
	/// </summary>
	public PuzzleMission[] missions;
	public BlockGrid grid;

	/// <summary>
	/// Banner that CoJewelBlast scales in and out when the level is cleared. InitInfo hides it at
	/// load.
	/// </summary>
	public GameObject jewelBlast;
	public ParticleSystem blastParticle;
	/// <summary>
	/// Banner that CoShufflingMessage shows while the board is being reshuffled. InitInfo hides it
	/// at load.
	/// </summary>
	public GameObject shuffling;
	/// <summary>
	/// Outline mask around the playable cells, rebuilt by Byte2LayeredBoard from the level's layer
	/// data.
	/// </summary>
	public DashBound boundboard;

	/// <summary>
	/// Start point of the bonus-time beams that CoClearAnimation sends to blocks it turns into
	/// specials.
	/// </summary>
	public GameObject remainCountObj;
	/// <summary>
	/// While this object is active, Update returns at once, so the idle hint timer does not
	/// advance.
	/// </summary>
	public GameObject curtain;

	public Animator mojo;
	/// <summary>
	/// Coin wallet that CoClearAnimation shows only on a level's first clear. walletPoint is where
	/// flying coins land, and walletCount shows gainCoinCount.
	/// </summary>
	public GameObject walletRoot;
	public GameObject walletPoint;
	public TMPro.TextMeshPro walletCount;
	public ParticleSystem walletParticle;

	/// <summary>
	/// Board parts that ShakeMap offsets and that InitScreen and ShakeMap set back to zero.
	/// </summary>
	public GameObject topRoot;
	public GameObject bottomRoot;
	
	/// <summary>
	/// Raised by the coin's arrival callback in CoItemMatchCrash and shown in walletCount.
	/// </summary>
	private int gainCoinCount; // 갱신 코인
	/// <summary>
	/// Raised as soon as a coin is spawned. CoClearAnimation waits until gainCoinCount catches up
	/// with it, so every coin in flight has landed before onPuzzleClear gets this value.
	/// </summary>
	private int prevGainCoinCount; // 기존 코인
	/// <summary>
	/// While true, every touch entry point returns at once. CoTouch sets it for the whole of a
	/// turn, and CoStart clears it only after the start-up conversions.
	/// </summary>
	public bool touchBlocker;
	/// <summary>
	/// Moves left. It is lowered by each scoring normal tap or item tap, raised by 5 in AddMove,
	/// and at zero or below it raises the TOUCHLIMIT fail. On a clear, CoClearAnimation spends what
	/// is left as bonus specials.
	/// </summary>
	private int touchLimit;
	/// <summary>
	/// Count of scoring taps this level, reported through onTouchCount and onPuzzleClear.
	/// </summary>
	private int totalTouchCount;
	/// <summary>
	/// Reset to zero at the start of each tap and raised by the size of each match and item blast.
	/// </summary>
	private int comboCount;
	/// <summary>
	/// Ice spread switch. CoTouch sets it to zero at each tap, DestoryBlock raises it when an ICE
	/// block is destroyed, and CoSetIce spreads ice only while it is still zero.
	/// </summary>
	private int iceCount = 1;
	/// <summary>
	/// Colour-rate array for new blocks, set in InitInfo to easyRate or rate and passed to every
	/// CreateBlock call made from this class.
	/// </summary>
	int[] currentRate;
	/// <summary>
	/// True between TouchDownBlock and TouchUpBlock. ShowHintBlock shows nothing while it is set.
	/// </summary>
	private bool isTouchPress; // 누르고 있는 버튼인가
	/// <summary>
	/// One flag per booster slot. LoadLevel replaces this array with the caller's, whose order
	/// gives slot 0 a line piece, slot 1 a bomb and later slots a POP.
	/// </summary>
	private bool[] useBoosters = new bool[3];

	/// <summary>
	/// Set when a tap actually did something. The turn-end logic in CoTouch runs only when it is
	/// true, and the field is reset to false at the end of every turn.
	/// </summary>
	private bool vaildTouch = false;

	private int crownLevel;
	/// <summary>
	/// Board local position captured by InitScreen. ShakeMap always returns the board to it.
	/// </summary>
	private Vector3 originPosition = Vector3.zero;
	/// <summary>
	/// Armed power-up. The UseItem methods toggle it, the brush branch of CoTouch clears it, and
	/// CoNormalItemMatch sets it back to NONE after its first wave.
	/// </summary>
	private UseItem useItem;
	/// <summary>
	/// Countdown per spawnInfo entry, in the same order as spawnInfo, because CoMoveRemainBlock
	/// reads both with the same index.
	/// </summary>
	private List<int> spawnIntervals = new List<int>();
	private Data.LevelData currentLevel;
	
	/// <summary>
	/// Groups of blocks that form a move, fetched from the grid after every settled board.
	/// ShowHintBlock picks one of them at random.
	/// </summary>
	List<List<BlockHandler>> hintBlocksList = new List<List<BlockHandler>>();	
	/// <summary>
	/// Seconds since the last hint. Update adds frame time to it, and once it is past 5 it shows a
	/// hint and resets it.
	/// </summary>
	private float hintTime;
	/// <summary>
	/// Auto-play flag. While it is set, CoTouch calls AutoTouch at the end of every turn, so taps
	/// chain on their own.
	/// </summary>
	private bool isAuto;
	/// <summary>
	/// Gate polled every frame by CoStart. Only SetCloseReadyRibbon sets it, and InitInfo clears
	/// it.
	/// </summary>
	private bool isReadyRibbonPopupClose;
	private BlockHandler currentBox; // 설탕 힌트
	
	#endregion
 
	#region Unity Default Function
	void Start()
	{
		// Subscribes once for the life of the component. The handler only acts on the clear
		// animation's third loop.
		lillyAnimator.state.Complete += OnCompleteLillyAnimator;
	}

	void Update()
	{
		// While the curtain is up, hints are paused and the timer keeps its current value.
		if(this.curtain.activeSelf)
		{
			return;
		}

		// At 60 frames per second the timer passes 5 after about 300 frames. It is reset even when
		// ShowHintBlock finds nothing to show.
		if(this.hintTime <= 5f)
		{
			this.hintTime += Time.deltaTime;
		}
		else
		{
			this.ShowHintBlock();
			this.hintTime = 0f;
		}
	}
	#endregion

	#region LoadLevel 
	/// <summary>
	/// Entry point for a level, and it must run before any touch is accepted. It stores the level,
	/// the crown level and the booster flags, hides the wallet, and runs InitInfo before
	/// InitScreen; InitInfo builds the board and starts CoStart.
	/// </summary>
	public void LoadLevel(Data.LevelData _level, int _crownLevel, bool[] _useBoosters)
	{
		Debugger.Assert(_level != null, "PuzzleCtrl _level != null");
		
		this.currentLevel = _level;
		this.crownLevel = _crownLevel;
		// The caller's array replaces the default one. Its length sets how many booster slots
		// CoStart and CoChangeBoostersBlock check.
		this.useBoosters = _useBoosters;
		
		walletRoot.gameObject.SetActive(false);
		
		this.InitInfo();
		this.InitScreen();
	}

	/// <summary>
	/// Resets every per-level field, builds layers, blocks and missions, and rebuilds the spawn
	/// countdowns. It starts CoStart last, once all of that state is ready.
	/// </summary>
	private void InitInfo()
	{
		this.isAuto = false;
		this.isReadyRibbonPopupClose = false;
	
		this.jewelBlast.SetActive(false);
		this.shuffling.gameObject.SetActive(false);

		this.lillyAnimator.loop = true;
		this.lillyAnimator.AnimationName = "ani_lilly_idle";

		// A player who has failed at least dynamicRate times gets the easy colour rates. For
		// example, with dynamicRate 3, the third recorded failure switches stage 4 to easyRate and
		// logs "Level_5".
		if(this.currentLevel.record.failCount >= this.currentLevel.dynamicRate)
		{
			this.currentRate = this.currentLevel.easyRate;

			DWATTHelper.logEvent("EasyModeLevel", new object[] { string.Format("Level_{0}", this.currentLevel.stage + 1) });
		}
		else
		{
			this.currentRate = this.currentLevel.rate;
		}

		this.totalTouchCount = 0;
		this.iceCount = 1;
		this.hintTime = 0f;

		// Touch stays blocked here and is released only at the end of CoStart.
		this.touchBlocker = true;
		this.isTouchPress = false;

		// The grid is reset before layers and blocks are created. SetBlockState then runs on the
		// complete board, and the hint list is taken from it.
		this.grid.Init();

		this.GenerateLayer();
		this.GenerateBlock();
		this.grid.SetBlockState(this.currentLevel.stage);

		this.hintBlocksList.Clear();	
		this.hintBlocksList = this.grid.GetHintLists();

		this.SetMission();

		// A fresh list with one countdown per spawnInfo entry, each starting at that entry's
		// interval. When spawnInfo is null the list stays empty, and CoMoveRemainBlock spawns
		// nothing.
		this.spawnIntervals = new List<int>();
		if(this.currentLevel.spawnInfo != null)
		{
			for(int s = 0; s < this.currentLevel.spawnInfo.Length; s++)
			{
				this.spawnIntervals.Add (this.currentLevel.spawnInfo[s].interval);
			}
		}

		this.touchLimit = this.currentLevel.touchLimit;
		this.useItem = UseItem.NONE;

		// Started last so that the crown and booster conversions see the finished board.
		this.StartCoroutine(this.CoStart());
	}

	/// <summary>
	/// Captures the board's current local position as the shake origin and zeroes both root
	/// offsets. ShakeMap depends on both values.
	/// </summary>
	void InitScreen()
	{
		this.originPosition = this.transform.localPosition;
		this.topRoot.transform.localPosition = Vector3.zero;
		this.bottomRoot.transform.localPosition = Vector3.zero;
	}	

	/// <summary>
	/// Creates one layer per cell. The level data is stored column by column, at index x*height+y,
	/// so with height 9 the cell (2,3) is entry 21. GetSinkerArrow returns only NONE or DOWN, so
	/// the creation loop always runs.
	/// </summary>
	void GenerateLayer()
	{
		BlockSinkerDirection sinkerDirection = this.GetSinkerArrow();
		if(sinkerDirection == BlockSinkerDirection.DOWN || sinkerDirection == BlockSinkerDirection.NONE)
		{
			for(int x = 0; x < Coordinate.width; x++)
			{
				bool isSinker = false;
				
				for(int y = 0; y < Coordinate.height; y++)
				{
					// 타일이 아니면, 그물은 제일 아래 타일에만 나온다.
					if(!isSinker && this.currentLevel.layerInfo[x*Coordinate.height+y].layerType != (int)LayerType.EMPTY)
					{
						// The first non-EMPTY cell in each column, scanning from y = 0, gets the
						// sinker direction; every other cell gets NONE. isSinker keeps it to one
						// per column.
						this.grid.CreateLayer(new Point(x,y), this.currentLevel.layerInfo[x*Coordinate.height+y], sinkerDirection, false);
						isSinker = true;
					}
					else 
					{	
						this.grid.CreateLayer(new Point(x,y), this.currentLevel.layerInfo[x*Coordinate.height+y], BlockSinkerDirection.NONE, false);
					}
				}
			}
		}

		// The outline mask is built from the same layer data once the layers exist.
		this.Byte2LayeredBoard();
	}
	
	/// <summary>
	/// Rebuilds the board outline mask from every cell whose layerType is not EMPTY. The bound board is
	/// reparented and placed at the puzzle origin before its positions are set, so positions are
	/// read in this transform's space.
	/// </summary>
	public void Byte2LayeredBoard()
	{
		// Collects every cell that is part of the board, in the same column-by-column order as
		// layerInfo.
		List<Point> ringVaildList = new List<Point>();

		for(int x = 0; x < Coordinate.width; x++)
		{
			for(int y = 0; y < Coordinate.height; y++)
			{
				if(this.currentLevel.layerInfo[x*Coordinate.height+y].layerType != (int)LayerType.EMPTY)
				{
					ringVaildList.Add(new Point(x, y));
				}
			}
		}
		
		
		// Old masks are removed before the new cell set is applied, and block scale and origin are
		// set first, because SetBlockPositions places the cells relative to them.
		this.boundboard.RemoveMeshMasks();
		this.boundboard.transform.parent = this.transform;
		this.boundboard.blockScale = new Vector2(Coordinate.sizeX, Coordinate.sizeY);
		this.boundboard.transform.localPosition = Coordinate.PuzzleToWorld(new Point(0, 0));
		this.boundboard.SetBlockPositions(ringVaildList.ToArray(), true);
		
	}
	
	/// <summary>
	/// Creates a block for every cell, empty ones included. It reads blockInfo with the same
	/// x*height+y index as the layers and passes the colour rates chosen in InitInfo.
	/// </summary>
	void GenerateBlock()
	{
		for(int x = 0; x < Coordinate.width; x++)
		{
			for(int y = 0; y < Coordinate.height; y++)
			{
				this.grid.CreateBlock(this.gameObject, new Point(x,y), this.currentLevel.blockInfo[x*Coordinate.height+y], this.currentRate);
			}
		}
	}
	
	/// <summary>
	/// Shows up to four mission widgets and hides the unused ones. If one mission matches
	/// (BLOCK, BLOCKER, BATH) and another matches (LAYER, BUBBLE), the
	/// second is linked to the first.
	/// </summary>
	void SetMission()
	{
		int bathIndex = -1, bubbleIndex = -1;
		// The loop always runs four times, so any mission entry past index 3 gets no widget.
		for(int i=0; i<4; ++i)
		{
			if(this.currentLevel.missionInfo.Length > i)
			{
				missions[i].gameObject.SetActive(true);
				if( this.currentLevel.missionInfo[i].missionType == (int)MissionType.BLOCK &&
				   this.currentLevel.missionInfo[i].type == (int)BlockType.BLOCKER &&
				   this.currentLevel.missionInfo[i].detailType == (int)BlockBlocker.BATH )
				{
					bathIndex = i;
				}
				if( this.currentLevel.missionInfo[i].missionType == (int)MissionType.LAYER &&
				   this.currentLevel.missionInfo[i].type == (int)LayerType.BUBBLE )
				{
					bubbleIndex = i;
				}
				this.missions[i].Init(this.currentLevel.missionInfo[i]);
			}
			else this.missions[i].gameObject.SetActive(false);
		}
		
		// Linking happens only when both kinds are present. If several missions match, the last
		// index of each kind wins, because the loop overwrites bathIndex and bubbleIndex.
		if( bathIndex >= 0 && bubbleIndex >= 0 )
		{
			this.missions[bubbleIndex].SetBathMission(missions[bathIndex]);
		}
	}
	
	/// <summary>
	/// Releases CoStart's per-frame wait. Until it is called, the board stays locked.
	/// </summary>
	public void SetCloseReadyRibbon()
	{
		this.isReadyRibbonPopupClose = true;
	}

	/// <summary>
	/// Start-up sequence. It waits for the ready popup, converts crown blocks when the last-level
	/// flag and a crown level are set, converts booster blocks once, makes sure a move exists, then
	/// refreshes state and hints and unlocks touch.
	/// </summary>
	IEnumerator CoStart()
	{
		while(!this.isReadyRibbonPopupClose)
		{
			yield return new WaitForEndOfFrame();
		}

		if(DataContainer<Data.Root>.Data.gamedata.record.isLastLevelPlay && this.crownLevel > 0)
		{
			yield return this.StartCoroutine(this.CoChangeCrownBlock());
		}

		// This loop only detects whether any slot is set. CoChangeBoostersBlock handles every slot
		// itself, so the break makes it run once.
		for(int i = 0; i < this.useBoosters.Length; i++)
		{
			if(this.useBoosters[i])
			{
				yield return this.StartCoroutine(this.CoChangeBoostersBlock());
				break;
			}
		}

		// The true argument makes any silent reshuffle rebuild from the level's block data.
		yield return this.StartCoroutine(this.CoChangeBlock(true));
	
		this.grid.SetBlockState(this.currentLevel.stage);

		this.hintBlocksList.Clear();	
		this.hintBlocksList = this.grid.GetHintLists();

		this.touchBlocker = false;

		// Reports the starting count, which is 0 because InitInfo reset it.
		if(PuzzleCtrlEventHandler.onTouchCount != null)
		{
			PuzzleCtrlEventHandler.onTouchCount(this.totalTouchCount);
		}
	}
	/// <summary>
	/// Converts crownLevel*2 blocks into specials, alternating between a row/column piece
	/// (COL or ROW) on even steps and BOMB on odd steps. For example, crownLevel 2
	/// gives 4 conversions: line, BOMB, line, BOMB. It stops early when candidates run out.
	/// </summary>
	IEnumerator CoChangeCrownBlock()
	{
		yield return new WaitForSeconds(0.2f);

		// Asking for crownLevel*2 candidates pulls in fixed-colour cells only when there are too
		// few random ones for all the conversions.
		List<BlockHandler> checkVaildBlocks = this.GetVaildChangeBlock ((crownLevel * 2));

		for(int i = 0; i < crownLevel * 2; i++)
		{
			if(checkVaildBlocks.Count <= 0)
				break;

			int index = UnityEngine.Random.Range(0, checkVaildBlocks.Count);
			// The block's info is changed in place, then CreateBlock redraws the same cell with
			// it.
			checkVaildBlocks[index].info.blockType = (int)BlockType.ITEM;
			
			if(i % 2 == 0)
			{
				checkVaildBlocks[index].info.detailType = UnityEngine.Random.Range(0,2) == 0? (int)BlockItem.COL : (int)BlockItem.ROW;
			}
			else
			{
				checkVaildBlocks[index].info.detailType = (int)BlockItem.BOMB;
			}

			this.grid.CreateBlock(this.gameObject, checkVaildBlocks[index].point, checkVaildBlocks[index].info, this.currentRate, null, false, false);
			checkVaildBlocks[index].BoosterAnimation();
			yield return new WaitForSeconds(0.3f);
			BlockAnimation.ComposesCrash(checkVaildBlocks[index].transform.position);
			// Removing the used cell means it cannot be picked twice in this run.
			checkVaildBlocks.RemoveAt(index);
		}
	}
	/// <summary>
	/// Converts one block for each selected booster slot: slot 0 gives COL or ROW, slot 1
	/// gives BOMB, and any later slot gives POP.
	/// </summary>
	IEnumerator CoChangeBoostersBlock()
	{
		yield return new WaitForSeconds(0.2f);
		// Only one candidate is asked for, so fixed-colour cells are added only when no
		// random-colour cell exists. For example, with two slots set and one random cell, the
		// first slot takes that cell, the list empties, and the second slot gets nothing.
		List<BlockHandler> checkVaildBlocks = this.GetVaildChangeBlock(1);

		for(int i = 0; i < this.useBoosters.Length; i++)
		{
			// The empty check comes before the slot test, so once candidates run out, later slots
			// are skipped whether or not they were chosen.
			if(checkVaildBlocks.Count <= 0)
				break;

			if(this.useBoosters[i])
			{
				Debugger.Assert(checkVaildBlocks.Count > 0, "checkVaildBlocks.Count <= 0 : Level - " + this.currentLevel.stage + 1);		

				int index = UnityEngine.Random.Range(0, checkVaildBlocks.Count);
				checkVaildBlocks[index].info.blockType = (int)BlockType.ITEM;
					
				if(i == 0) checkVaildBlocks[index].info.detailType = UnityEngine.Random.Range(0,2) == 0? (int)BlockItem.COL : (int)BlockItem.ROW;
				else if(i == 1) checkVaildBlocks[index].info.detailType = (int)BlockItem.BOMB;
				else checkVaildBlocks[index].info.detailType = (int)BlockItem.POP;

				this.grid.CreateBlock(this.gameObject, checkVaildBlocks[index].point, checkVaildBlocks[index].info, this.currentRate, null, false, false);
				checkVaildBlocks[index].BoosterAnimation();
				yield return new WaitForSeconds(0.3f);
				BlockAnimation.ComposesCrash(checkVaildBlocks[index].transform.position);
				checkVaildBlocks.RemoveAt(index);
			}
		}
	}
	/// <summary>
	/// Collects candidates for start-up conversion. These are cells whose level data has blockType
	/// NORMAL, skipping missing layers and layer types EMPTY, CAGE and CAGEAROUND. Random-colour cells come first;
	/// fixed-colour ones are added only when there are fewer random ones than changeCount.
	/// </summary>
	List<BlockHandler> GetVaildChangeBlock(int changeCount)
	{
		// result keeps the random-colour cells and decoBlocks the fixed-colour ones, both taken in
		// column order.
		List<BlockHandler> result = new List<BlockHandler>();
		List<BlockHandler> decoBlocks = new List<BlockHandler>();
		for(int x = 0; x < Coordinate.width; x++)
		{
			for(int y = 0; y < Coordinate.height; y++)
			{
				if(this.grid.Layers[x, y] == null || this.grid.Layers[x, y].info.layerType == (int)LayerType.EMPTY || this.grid.Layers[x, y].info.layerType == (int)LayerType.CAGE || this.grid.Layers[x, y].info.layerType == (int)LayerType.CAGEAROUND)
					continue;

				if(this.currentLevel.blockInfo[x*Coordinate.height+y].blockType == (int)BlockType.NORMAL) //아이템 전환
				{
					if(this.currentLevel.blockInfo[x*Coordinate.height+y].blockColor == (int)BlockColor.RANDOM)					
					{
						result.Add(this.grid.Blocks[x, y]);
					}
					else
					{
						decoBlocks.Add(this.grid.Blocks[x, y]);
					}
				}
			}
		}
		
		// For example, with changeCount 4, three random cells and five fixed ones, all eight are
		// returned with the random ones first. With six random cells, only those six are returned.
		if(result.Count < changeCount)
		{
			result.AddRange(decoBlocks);
		}

		return result;
	} // 무색 보석 리스트

	/// <summary>
	/// Does nothing when no group exists, a finger is down or touch is blocked. Otherwise it picks
	/// one group at random and starts both the grid-level hint and each block's own hint animation.
	/// </summary>
	private void ShowHintBlock()
	{
		if(this.hintBlocksList.Count <= 0 || this.isTouchPress || this.touchBlocker) return;

		List<BlockHandler> showHintBlockList = this.hintBlocksList[UnityEngine.Random.Range(0, this.hintBlocksList.Count)];
		this.grid.StartHintAnimation(showHintBlockList);

		for(int i = 0; i < showHintBlockList.Count; i++)
		{
			showHintBlockList[i].StartHintAnimation();
		}
	}

	/// <summary>
	/// Lets other code check whether a turn or start-up sequence is running.
	/// </summary>
	public bool IsTouchBlocker()
	{
		return this.touchBlocker;
	}
	/// <summary>
	/// Tap from tutorial code given as a board point. The point must be inside the grid, because it
	/// indexes Blocks directly.
	/// </summary>
	public void TutorialTouch(Point touchPoint)
	{
		if(this.touchBlocker)
			return;

		this.StartCoroutine(this.CoTouch(this.grid.Blocks[touchPoint.x, touchPoint.y]));
	}

	/// <summary>
	/// Press feedback. When the block would make a normal match, using the same three tests as
	/// CoTouch, the whole group is tinted. Pressing also stops any running hint.
	/// </summary>
	public void TouchDownBlock(BlockHandler touchBlock)
	{
		if(this.touchBlocker)
			return;

		this.isTouchPress = true;
		this.grid.StopHintAnimation();

		// 일반 블럭 색상 맞춤
		if(this.useItem == UseItem.NONE && this.grid.IsVaildNormalTouchBlock(touchBlock.info) && this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
		{
			List<BlockHandler> matchBlocks = this.grid.GetNormalMatchBlock(touchBlock);
			this.grid.SetDownColor(matchBlocks);
		}
	}
	
	/// <summary>
	/// Undoes the press tint on the same group and clears isTouchPress, so hints can show again.
	/// </summary>
	public void TouchUpBlock(BlockHandler touchBlock)
	{
		if(this.touchBlocker)
			return;

		this.isTouchPress = false;

		// 일반 블럭 색상 맞춤
		if(this.useItem == UseItem.NONE && this.grid.IsVaildNormalTouchBlock(touchBlock.info) && this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
		{
			List<BlockHandler> matchBlocks = this.grid.GetNormalMatchBlock(touchBlock);
			this.grid.SetUpColor(matchBlocks);
		}
	}

	/// <summary>
	/// Normal tap entry. Taps arriving while a turn runs are dropped, not queued.
	/// </summary>
	public void TouchBlock(BlockHandler touchBlock)
	{
		if(this.touchBlocker)
			return;

		this.StartCoroutine(this.CoTouch(touchBlock));
	}
	#endregion
	/// <summary>
	/// Runs one whole turn for a tap. It chooses a normal match, an item tap or an armed power-up,
	/// then does the clear check, the obstacle turns, the fail checks and the reshuffle before it
	/// unlocks touch. Invalid taps only shake and play a sound.
	/// </summary>
	IEnumerator CoTouch(BlockHandler touchBlock)
	{
		// A block still moving is ignored. Touch is not locked and no move is spent.
		if(touchBlock.moveType != BlockMoveType.NONE)
		{
			yield break;
		}

		// Locked before the first yield, so a second tap in the same frame is dropped.
		this.touchBlocker = true;
		// Zeroing iceCount lets CoSetIce spread ice this turn unless DestoryBlock breaks an ice
		// block (ICE) and raises it again.
		this.iceCount = 0;
		this.vaildTouch = false;
		this.comboCount = 0;

		// Captured before the branches, because CoNormalItemMatch sets useItem back to NONE. The
		// obstacle turns below depend on whether a power-up started this tap.
		bool isUseItem = this.useItem != UseItem.NONE;

		// 일반 블럭 움직임
		if(this.useItem == UseItem.NONE && this.grid.IsVaildNormalTouchBlock(touchBlock.info) && this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
		{
			yield return this.StartCoroutine(this.CoNormalMatch(touchBlock));
		}
		else if(this.useItem == UseItem.NONE && touchBlock.info.blockType == (int)BlockType.ITEM && this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
		{
			yield return this.StartCoroutine(this.CoComposesItemMatch(touchBlock));
		}
		else if(this.useItem != UseItem.NONE && this.IsVaildItem(touchBlock) && this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
		{
			// The brush opens a colour popup. Its callback receives the chosen colour, and RANDOM
			// there means nothing was chosen. This coroutine polls every frame until the callback
			// has run.
			if(this.useItem == UseItem.BRUSH)
			{
				bool isDonePopup = false;
				// The popup gets the level's base rate, not currentRate, together with the board
				// position, the cell and the block's current colour.
				Scene.QueuePopup("BrushPopup", new object[] {this.transform.localPosition, touchBlock.point, touchBlock.info.blockColor, this.currentLevel.rate}, (color) => {
					isDonePopup = true;
					if(((BlockColor)color) != BlockColor.RANDOM)
					{
						if(PuzzleCtrlEventHandler.onUseItem != null)
						{
							PuzzleCtrlEventHandler.onUseItem(this.useItem, true);
						}

						this.vaildTouch = true; 
						touchBlock.info.blockColor = (int)color;
						this.CrushItemAnimation(this.useItem, touchBlock.transform.position, (int)color);
					}
					else
					{
						if(PuzzleCtrlEventHandler.onUseItem != null)
						{
							PuzzleCtrlEventHandler.onUseItem(this.useItem, false);
						}
					}
				});

				while(!isDonePopup)
				{
					yield return new WaitForEndOfFrame();
				}

				// When a colour was chosen, the block is rebuilt with it 0.7 s later, after the
				// brush effect has started.
				if(this.vaildTouch)
				{
					yield return new WaitForSeconds(0.7f);
					this.grid.CreateBlock(this.gameObject, touchBlock.point, touchBlock.info, this.currentRate);
				}

				// vaildTouch is forced true even when the popup was cancelled, so the turn-end
				// path still runs. No move is spent, and the obstacle turns are skipped because
				// isUseItem is true.
				this.useItem = UseItem.NONE;
				this.vaildTouch = true;
			}
			else
			{
				// The other power-ups report their use before firing, then resolve through
				// CoNormalItemMatch and refill with CoMoveBlock.
				if(PuzzleCtrlEventHandler.onUseItem != null)
				{
					PuzzleCtrlEventHandler.onUseItem(this.useItem, true);
				}

				this.vaildTouch = true; 
				yield return this.StartCoroutine(this.CoNormalItemMatch(touchBlock));
				yield return this.StartCoroutine(this.CoMoveBlock());
			}
		}

		if(this.vaildTouch)
		{
			this.grid.SetBlockState(this.currentLevel.stage);

			if(PuzzleCtrlEventHandler.onTouchCount != null)
			{
				PuzzleCtrlEventHandler.onTouchCount(this.totalTouchCount);
			}

			this.grid.StopHintAnimation();

			// The level is cleared only when every mission widget up to missionInfo.Length reports
			// success. A level with no missions clears after its first valid tap.
			bool isClear = true;
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(!this.missions[i].IsSuccess())
				{
					isClear = false;
				}
			}

			// 미션완료
			if(isClear)
			{
				// Clear sequence: stop auto-play and restore normal speed, play the clear
				// animation, reset block state, raise onPuzzlePrevClear, show the banner, run the
				// bonus stage, then raise onPuzzleClear. The yield break skips the unlock at the
				// end, so touchBlocker stays set after a clear.
				this.isAuto = false;
				Time.timeScale = 1f;

				// 미션 성공시 정지
				yield return new WaitForSeconds(0.5f);
				this.lillyAnimator.loop = true;
				this.lillyAnimator.AnimationName = "ani_lilly_clear";

				this.grid.InitBlockState();
				
				if(PuzzleCtrlEventHandler.onPuzzlePrevClear != null)
				{
					PuzzleCtrlEventHandler.onPuzzlePrevClear();
				}
				
				yield return this.StartCoroutine (this.CoJewelBlast());
				yield return base.StartCoroutine (this.CoClearAnimation());
				
				if(PuzzleCtrlEventHandler.onPuzzleClear != null)
				{
					PuzzleCtrlEventHandler.onPuzzleClear(this.prevGainCoinCount, this.totalTouchCount, this.missions);
				}
				
				yield break; //함수 즉시종료
			}
			
			// Obstacle turns run only after taps that did not use a power-up. Each coroutine
			// reports its delay before its first yield, and Unity runs a started coroutine up to
			// its first yield at once, so returnPopTime already holds the longest delay at the
			// wait. For example, ice 0.4 and dust 0.84 give a 0.84 s wait.
			if(!isUseItem)
			{
				// 일반 블럭 이동
				float returnPopTime = 0f;
				
				this.StartCoroutine(this.CoSetIce(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));

				this.StartCoroutine(this.CoChameleon(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));
				
				this.StartCoroutine(this.CoColorPot(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));

				this.StartCoroutine(this.CoChangeTrapLayer(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));
				
				this.StartCoroutine(this.CoChangeDustLayer(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));

				this.StartCoroutine(this.CoChangeMirror(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));
				this.StartCoroutine(this.CoChangeMandrake(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));
				this.StartCoroutine(this.CoChangeCrystal(new System.Action<float>((_returnPopTime) => {
					returnPopTime = _returnPopTime > returnPopTime ? _returnPopTime : returnPopTime;
				})));
				yield return new WaitForSeconds(returnPopTime);
			}
			
			// The no-move check comes before the move limit, so when both apply, the fail reason
			// is NOTOUCHBLOCK.
			if(this.grid.IsGameOverMap())
			{
				yield return new WaitForSeconds(1f);

				this.isAuto = false;
				Time.timeScale = 1f;

				if(PuzzleCtrlEventHandler.onPuzzleFail != null)
				{
					PuzzleCtrlEventHandler.onPuzzleFail(GameOver.NOTOUCHBLOCK, this.missions);
				}
			}
			else
			{
				// 실패
				if(this.touchLimit <= 0)
				{
					// After the TOUCHLIMIT fail event this coroutine still runs
					// CoChangeBlock(false), SetInitAction and the unlock below.
					this.isAuto = false;
					Time.timeScale = 1f;

					yield return new WaitForSeconds(1f);
					if(PuzzleCtrlEventHandler.onPuzzleFail != null)
					{
						PuzzleCtrlEventHandler.onPuzzleFail(GameOver.TOUCHLIMIT, this.missions);
					}
				}
				
				yield return this.StartCoroutine (this.CoChangeBlock(false));
			}
			
			this.SetInitAction();
		}
		else
		{
			// Invalid-tap feedback. The layer shakes when it refuses the touch. Otherwise the
			// block shakes, except for the 2x2 and sinker pieces that IsShakeBlock excludes.
			if(!this.grid.IsVaildTouchLayer(touchBlock.point, this.useItem))
			{
				this.grid.Layers[touchBlock.point.x, touchBlock.point.y].gameObject.ShakeRot(0.5f, 30f);
				BMSoundHelper.Play("wrong", false, 0.5f);
			}
			else if(this.IsShakeBlock(touchBlock.info))
			{
				touchBlock.gameObject.ShakeRot(0.5f, 30f);
				BMSoundHelper.Play("wrong", false, 0.5f);
			}
		}
		
		// Waits one frame, refreshes block state, then unlocks and clears vaildTouch for the next
		// tap.
		yield return new WaitForEndOfFrame();
		
		grid.SetBlockState(this.currentLevel.stage);
		
		this.touchBlocker = false;
		
		this.vaildTouch = false;
		
		// Auto-play chains the next tap from here, after touch has been unlocked.
		if(this.isAuto)
		{
			this.AutoTouch();
		}
	}

	/// <summary>
	/// A normal match needs the tapped group to have at least two blocks. Only then is a move
	/// spent, the count raised and onRemainCount raised.
	/// </summary>
	IEnumerator CoNormalMatch(BlockHandler touchBlock)
	{
		List<BlockHandler> matchBlocks = this.grid.GetNormalMatchBlock(touchBlock);

		if(matchBlocks.Count >= 2)
		{
			this.touchLimit--;
			totalTouchCount++;
			this.vaildTouch = true;

			if(PuzzleCtrlEventHandler.onRemainCount != null)
			{
				PuzzleCtrlEventHandler.onRemainCount(this.touchLimit);
			}

			comboCount += matchBlocks.Count;

			float waitTime = 0f;
			// For any stage of -1 or more, the stage test is always true, so the choice depends on
			// group size alone: five or more blocks build a special. The 0.4 s wait outlasts the
			// special's 0.3 s pull-in, so refilling starts after those blocks are destroyed.
			if(matchBlocks.Count >= 5 && this.currentLevel.stage + 1 >= 0)
			{
				this.StartCoroutine(this.CoComposesNormalMatch(matchBlocks, touchBlock));
				waitTime = Mathf.Max(waitTime, 0.4f);
			}
			else
			{
				// The plain path never yields before its end, so all its damage is done by the
				// time StartCoroutine returns. That is why no wait is needed.
				this.StartCoroutine(this.CoNonComposesNormalMatch(matchBlocks));
				waitTime = Mathf.Max(waitTime, 0f);
			}

			yield return new WaitForSeconds(waitTime);
			yield return this.StartCoroutine(this.CoMoveBlock());
		}
	}

	/// <summary>
	/// Thresholds: nine or more blocks give a POP, seven or eight a BOMB, and five or six a COL or
	/// ROW with even odds. Each raises a saved record counter. The groups are pulled into the
	/// tapped cell, damaged, and the special is created there.
	/// </summary>
	IEnumerator CoComposesNormalMatch(List<BlockHandler> matchBlocks, BlockHandler touchBlock)
	{
		BlockItem matchItem = BlockItem.COL;

		if(matchBlocks.Count >= 9 && this.currentLevel.stage + 1 >= 0)
		{
			matchItem = BlockItem.POP;
			DataContainer<Data.Root>.Data.gamedata.record.cubeCount++;
			DataContainer<Data.Root>.Data.gamedata.SaveContext();
		}
		else if(matchBlocks.Count >= 7 && this.currentLevel.stage + 1 >= 0)
		{
			matchItem = BlockItem.BOMB;
			DataContainer<Data.Root>.Data.gamedata.record.bombCount++;
			DataContainer<Data.Root>.Data.gamedata.SaveContext();
		}
		else if(matchBlocks.Count >= 5 && this.currentLevel.stage + 1 >= 0)
		{
			matchItem = UnityEngine.Random.Range(0,2) == 0? BlockItem.COL : BlockItem.ROW;
			DataContainer<Data.Root>.Data.gamedata.record.firerocketCount++;
			DataContainer<Data.Root>.Data.gamedata.SaveContext();
		}

		#region glow
		// Each matched block is marked DESTROY, moved 2 units back in z and tweened for 0.3 s into
		// the tapped block's local position. A glow copy makes the same trip in world space, and
		// when the sequence ends, the glows are destroyed and a burst plays at the tapped block.
		List<BlockGlowHandler> glows = new List<BlockGlowHandler>();
		
		Sequence seq = new Sequence (new SequenceParms().OnComplete(() => {

			for(int i = 0; i < glows.Count; i++)
			{
				GameObject.Destroy( glows[i].gameObject );
			}
			BlockAnimation.ComposesCrash( touchBlock.transform.position );
		}));
		
		for(int i = 0; i < matchBlocks.Count; i++)
		{
			matchBlocks[i].AnimationComplete();
			matchBlocks[i].status = BlockStatus.DESTROY;
			
			matchBlocks[i].gameObject.transform.localPosition += Vector3.back * 2f;
			
			seq.Insert(0, // 시퀸스 시작 타임
			           HOTween.To(matchBlocks[i].gameObject.transform, // 타겟 트랜스폼
			                      0.3f, // 속도
			                      new TweenParms().Prop("localPosition", touchBlock.transform.localPosition ).Ease(EaseType.EaseInBack, 2) // 위치이동 (진짜 이동), 속도, 이징 (보간법), 하는방법
			                      ));
			                      
			BlockGlowHandler glow = Widget.Create<BlockGlowHandler>();// 발광하는 구슬생성
			glow.transform.parent = this.transform;
			glow.transform.localScale = matchBlocks[i].transform.localScale;
			glow.transform.position = matchBlocks[i].gameObject.transform.position + Vector3.forward * 1f;
			glow.name = "blockGlow";
			glow.SetData(matchBlocks[i].info);
			
			glows.Add(glow);
			
			seq.Insert(0, // 시퀸스 시작 타임
			           HOTween.To(glow.gameObject.transform, // 타겟 트랜스폼
			                      0.3f, // 속도
			                      new TweenParms().Prop("position", touchBlock.transform.position ).Ease(EaseType.EaseInBack, 2) // 위치이동 (진짜 이동), 속도, 이징 (보간법), 하는방법
			                      ));
		}
		#endregion

		// The side blocks are added after the tweens are set up, so they take damage without being
		// pulled into the tapped cell.
		matchBlocks.AddRange(this.grid.GetMatchSide(matchBlocks));
		
		seq.Play();
		yield return new WaitForSeconds(0.3f);

		// The point and the special's colour are saved before anything is destroyed. The colour
		// comes from the first matched block.
		Point createPoint = touchBlock.point;
		
		Data.BlockInfo info = new Data.BlockInfo();
		info.blockType = (int)BlockType.ITEM;
		info.blockColor = matchBlocks[0].info.blockColor;
		info.detailType = (int)matchItem;
		

		for(int i = 0; i < matchBlocks.Count; i++)
		{
			// Each obstacle reacts differently to a match. BROOCH is destroyed only when
			// SetBroochColor accepts the colour. COLORPOTION2 takes the match colour. COLORPOTION2NEIGHBOR forwards to its 2x2
			// root. QUARTZ is recoloured before breaking: RANDOM when the source is ITEM,
			// otherwise the match colour.
			if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.BROOCH)
			{
				if(matchBlocks[i].SetBroochColor((BlockColor)matchBlocks[0].info.blockColor))
				{
					this.CrushAnimation(matchBlocks[i]);
					this.DestoryBlock(matchBlocks[i] , BlockColor.RANDOM);
				}
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2)
			{
				this.DestoryBlock(matchBlocks[i], (BlockColor)matchBlocks[0].info.blockColor);
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
			{
				BlockHandler root = this.grid.GetTwoByTwoRoot(matchBlocks[i].point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION2);
				this.DestoryBlock(root, (BlockColor)matchBlocks[0].info.blockColor);
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.QUARTZ)
			{
				if(matchBlocks[0].info.blockType == (int)BlockType.ITEM)
				{
					matchBlocks[i].info.blockColor = (int)BlockColor.RANDOM;
				}
				else
				{
					matchBlocks[i].info.blockColor = matchBlocks[0].info.blockColor;
				}

				this.CrushAnimation(matchBlocks[i]);
				this.DestoryBlock(matchBlocks[i], BlockColor.RANDOM);		
			}				
			else if(matchBlocks[i].info.blockType == (int)BlockType.NORMAL)
			{
				this.DestoryBlock(matchBlocks[i], BlockColor.RANDOM);			
			}	
			else
			{
				this.CrushAnimation(matchBlocks[i]);
				this.DestoryBlock(matchBlocks[i], BlockColor.RANDOM);
			}
		}
		
		BMSoundHelper.Play("special");
		// The special is created only after all the damage, then marked NONACTION.
		grid.CreateBlock(this.gameObject, createPoint, info, this.currentRate);
		grid.Blocks[createPoint.x, createPoint.y].action = BlockAction.NONACTION;
	}

	/// <summary>
	/// Same obstacle rules as the special path, but every block plays CrushAnimation and nothing is
	/// pulled in. The side blocks are added first, so they take damage too.
	/// </summary>
	IEnumerator CoNonComposesNormalMatch(List<BlockHandler> matchBlocks)
	{
		matchBlocks.AddRange(this.grid.GetMatchSide(matchBlocks));
        
		for(int i = 0; i < matchBlocks.Count; i++)
		{
			if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.BROOCH)
			{
				if(matchBlocks[i].SetBroochColor((BlockColor)matchBlocks[0].info.blockColor))
				{
					this.CrushAnimation(matchBlocks[i]);
					this.DestoryBlock(matchBlocks[i] , BlockColor.RANDOM);
				}
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2)
			{
				this.DestoryBlock(matchBlocks[i], (BlockColor)matchBlocks[0].info.blockColor);
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
			{
				BlockHandler root = this.grid.GetTwoByTwoRoot(matchBlocks[i].point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION2);
				this.DestoryBlock(root, (BlockColor)matchBlocks[0].info.blockColor);
			}
			else if(matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.QUARTZ)
			{	
				if(matchBlocks[0].info.blockType == (int)BlockType.ITEM)
				{
					matchBlocks[i].info.blockColor = (int)BlockColor.RANDOM;
				}
				else
				{
					matchBlocks[i].info.blockColor = matchBlocks[0].info.blockColor;
				}
				this.CrushAnimation(matchBlocks[i]);
				this.DestoryBlock(matchBlocks[i], BlockColor.RANDOM);		
			}	
			else
			{
				this.CrushAnimation(matchBlocks[i]);
				this.DestoryBlock(matchBlocks[i], BlockColor.RANDOM);
			}
		}

		yield break;
	}

	/// <summary>
	/// Tapping an ITEM piece always costs a move. Neighbouring pieces are merged into it
	/// first by SetItemComposes.
	/// </summary>
	IEnumerator CoComposesItemMatch(BlockHandler touchBlock)
	{
		this.touchLimit--;
		totalTouchCount++;
		this.vaildTouch = true;
		if(PuzzleCtrlEventHandler.onRemainCount != null)
		{
			PuzzleCtrlEventHandler.onRemainCount(this.touchLimit);
		}

		// The merge runs first, and the branch below reads touchBlock's detailType after it.
		yield return this.StartCoroutine(this.SetItemComposes(touchBlock));

		// EXTENDCOLROW and EXTENDBOMB turn every block of the piece's colour into line pieces or bombs.
		// The beams are staggered 0.05 s apart and then fired one by one.
		if(touchBlock.info.detailType == (int)BlockItem.EXTENDCOLROW || touchBlock.info.detailType == (int)BlockItem.EXTENDBOMB)
		{
			Data.BlockInfo info = new Data.BlockInfo();
			info.blockColor = touchBlock.info.blockColor;
			// The target list comes from a BlockInfo that sets only the piece's colour.
			List<BlockHandler> blockTypeLists = this.grid.GetPopTargetBlockLists(info);

			// With ten targets, crushTime is 0.5 + 0.84 + 0.5 = 1.84 s. With none, it stays 0, and
			// the waits below are skipped.
			float crushTime = blockTypeLists.Count * 0.05f;
			if(blockTypeLists.Count > 0)
			{
				crushTime += 0.84f;
				crushTime += 0.5f;
			}
			BlockAnimation.CubeStateCrash(touchBlock.transform.position, crushTime, (BlockColor)info.blockColor);

			if(blockTypeLists.Count > 0)
				yield return new WaitForSeconds(0.5f);

			for(int i = 0; i < blockTypeLists.Count; i++)
			{
				// Beam delay is (count - i) * 0.1 s, so with ten targets the first beam has 1.0 s
				// and the last 0.1 s. Each target is converted by CoDelayExtendBlock 0.3 s after
				// its beam starts.
				BlockAnimation.CubeBeam(touchBlock.transform.position, blockTypeLists[i].transform.position, (blockTypeLists.Count - i) * 0.1f, false);
				this.StartCoroutine(this.CoDelayExtendBlock(blockTypeLists[i], (BlockItem)touchBlock.info.detailType));
				yield return new WaitForSeconds (0.05f);
			}

			if(blockTypeLists.Count > 0)
				yield return new WaitForSeconds(0.84f); // 비앰 연출 적용

			// Each BLOCK mission is counted for the tapped piece before it is crushed below.
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && touchBlock != null)
				{
					this.missions[i].UpdateMission(touchBlock.info, touchBlock.transform.position, Vector3.zero);
				}
			}

			
			List<BlockHandler> itemRoot = new List<BlockHandler>();
			itemRoot.Add(touchBlock);
			// The tapped piece is crushed as a one-element list, apart from the targets.
			this.StartCoroutine(this.CoItemMatchCrash(itemRoot));

			// The converted targets then fire in random order: indexList is drawn from without
			// replacement, giving a random permutation. They are 0.2 s apart, and the wait below
			// ends when every CoNormalItemMatch has called its completion callback, which each
			// does exactly once.
			int completeCount = 0;
			List<int> indexList = new List<int>();
			for(int i = 0; i < blockTypeLists.Count; i++) 
			{
				indexList.Add(i);
			}

			for(int i = 0; i < blockTypeLists.Count; i++) 
			{
				int index = UnityEngine.Random.Range(0, indexList.Count);
				
				// 연출 후에 터트림
				this.StartCoroutine(this.CoNormalItemMatch(blockTypeLists[indexList[index]], false, new System.Action(()=>{
					completeCount++;
				})));

				// Unity's equality treats a destroyed object as null, so targets already destroyed
				// by earlier blasts skip the 0.2 s gap.
				if(blockTypeLists[indexList[index]] != null)
				{
					yield return new WaitForSeconds(0.2f);
				}
				indexList.RemoveAt(index);
			}

			while(completeCount != blockTypeLists.Count)
			{
				yield return new WaitForEndOfFrame();
			}

		}
		else
		{
			yield return this.StartCoroutine(this.CoNormalItemMatch(touchBlock));
		}

		yield return this.StartCoroutine(this.CoMoveBlock());
	}

	/// <summary>
	/// After 0.3 s, a target under a layer of type CAGE or CAGEAROUND only damages that layer. Otherwise it
	/// becomes a special of the kind the source piece grants.
	/// </summary>
	IEnumerator CoDelayExtendBlock(BlockHandler extendBlock, BlockItem item)
	{
		yield return new WaitForSeconds(0.3f);

		// Missions are updated before the target changes, so they see its type as it was hit.
		for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
		{
			if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && extendBlock != null)
			{
				this.missions[i].UpdateMission(extendBlock.info, extendBlock.transform.position, Vector3.zero);
			}
		}

		if(this.grid.Layers[extendBlock.point.x, extendBlock.point.y].info.layerType == (int)LayerType.CAGE || this.grid.Layers[extendBlock.point.x, extendBlock.point.y].info.layerType == (int)LayerType.CAGEAROUND)
		{
			Data.BlockInfo crushInfo = new Data.BlockInfo();
			crushInfo.blockType = extendBlock.info.blockType;
			crushInfo.blockColor = extendBlock.info.blockColor;
			crushInfo.detailType = extendBlock.info.detailType;
			crushInfo.blockLife = extendBlock.info.blockLife;
			// A copy of the info is passed, so DestoryLayer sees the block's values from before
			// the hit.
			this.DestoryLayer(extendBlock.point, crushInfo);
		}
		else
		{
			extendBlock.info.blockType = (int)BlockType.ITEM;
			extendBlock.info.blockLife = 0;

			if(item == BlockItem.EXTENDCOLROW)
			{
				extendBlock.info.detailType = UnityEngine.Random.Range(0,2) == 0? (int)BlockItem.COL : (int)BlockItem.ROW;
			}
			else if(item == BlockItem.EXTENDBOMB)
			{
				extendBlock.info.detailType = (int)BlockItem.BOMB;
			}

			// Rebuilt with its own parent and rate, then given the booster effect and a burst 0.3
			// s later.
			this.grid.CreateBlock(extendBlock.parent, extendBlock.point, extendBlock.info, extendBlock.rate, null, false, false);
			extendBlock.BoosterAnimation();
			yield return new WaitForSeconds(0.3f);
			BlockAnimation.ComposesCrash(extendBlock.transform.position);
		}
	}

	/// <summary>
	/// Pulls pieces that touch the tapped one into its cell. Index 0 is the tapped piece.
	/// EXTENDCOLROW and EXTENDBOMB are rebuilt after the merge so their new look appears.
	/// </summary>
	IEnumerator SetItemComposes(BlockHandler touchBlock)
	{
		List<BlockHandler> itemComposes = this.grid.GetItemCompose(touchBlock, true);

		// With fewer than two pieces nothing is merged and there is no delay.
		if(itemComposes.Count >= 2)
		{
			Sequence seq = new Sequence (new SequenceParms().OnComplete(() => {

				for(int i = 1; i < itemComposes.Count; i++)
				{
					this.DestoryBlock(itemComposes[i], BlockColor.RANDOM);
				}

				if(itemComposes[0].info.detailType == (int)BlockItem.EXTENDCOLROW || itemComposes[0].info.detailType == (int)BlockItem.EXTENDBOMB)
				{
					this.grid.CreateBlock(itemComposes[0].parent, itemComposes[0].point, itemComposes[0].info, itemComposes[0].rate, null, false, false);
				}
			}));

			for(int i = 1; i < itemComposes.Count; i++)
			{
				// The other pieces are marked DESTROY, moved 4 units back and tweened for 0.4 s
				// into the tapped cell. The sequence callback destroys them, and the coroutine
				// waits the same 0.4 s.
				itemComposes[i].status = BlockStatus.DESTROY;
				itemComposes[i].gameObject.transform.localPosition += Vector3.back * 4f;

				seq.Insert(0, HOTween.To(itemComposes[i].gameObject.transform, 0.4f,
				                         new TweenParms().Prop("localPosition", touchBlock.transform.localPosition + Vector3.back * 4f).Ease(EaseType.EaseInBack, 2)));
			}

			seq.Play();
			yield return new WaitForSeconds(0.4f);
		}
	}

	/// <summary>
	/// Fires an item or armed power-up and every item it reaches, in waves. Each wave handles the
	/// items queued so far, queues the items it hits for the next wave after 0.2 s, and hands the
	/// other hit blocks to CoItemMatchCrash. The callback fires once every crash started has
	/// reported back.
	/// </summary>
	IEnumerator CoNormalItemMatch(BlockHandler touchBlock, bool isClearAnimation = false, System.Action complete = null)
	{
		// A source already gone still reports completion, so counters in the caller can finish.
		if(!this.grid.IsExtantBlock(touchBlock))
		{
			if(complete != null)
				complete();
			yield break;
		}

		List<BlockHandler> itemBlocks = new List<BlockHandler>();
		itemBlocks.Add(touchBlock);
		int completeCount = 0;

		int matchCount = 0;
		while(itemBlocks.Count > 0)
		{
			// Only the items present at the start of a wave are handled in it. Items added during
			// the wave wait for the next one, and RemoveRange drops the handled ones.
			int loop = itemBlocks.Count;
			for(int i = 0; i < loop; i++) 
			{
				List<BlockHandler> matchBlocks = new List<BlockHandler>();
				List<BlockHandler> getItemMatchBlock = new List<BlockHandler>();
				if(this.useItem == UseItem.NONE)
				{
					getItemMatchBlock = this.grid.GetItemMatchBlock(itemBlocks[i]);
				}
				else if(this.useItem != UseItem.NONE)
				{
					// With a power-up, the grid gives the blocks it reaches, and the effect plays
					// at touchBlock on every pass.
					getItemMatchBlock = this.grid.GetUseItemMatchBlock(itemBlocks[i], this.useItem);
					// With a power-up, an ITEM hit that is not under a CAGE or CAGEAROUND layer
					// is queued so it fires in the next wave.
					if(getItemMatchBlock[0].info.blockType == (int)BlockType.ITEM)
					{
						if(this.grid.Layers[getItemMatchBlock[0].point.x, getItemMatchBlock[0].point.y].info.layerType != (int)LayerType.CAGE && this.grid.Layers[getItemMatchBlock[0].point.x, getItemMatchBlock[0].point.y].info.layerType != (int)LayerType.CAGEAROUND)
						{
							itemBlocks.Add(getItemMatchBlock[0]);
						}
					}
					this.CrushItemAnimation(this.useItem, touchBlock.transform.position, 0);
				}

				for(int j = 0; j < getItemMatchBlock.Count; j++)
				{
					// Entry 0 of a normal piece's blast is the piece itself. Caged cells (CAGE
					// or CAGEAROUND) are always crushed directly rather than chained.
					if( (j == 0 && this.useItem == UseItem.NONE) || 
					    this.grid.Layers[getItemMatchBlock[j].point.x, getItemMatchBlock[j].point.y].info.layerType == (int)LayerType.CAGE ||
					    this.grid.Layers[getItemMatchBlock[j].point.x, getItemMatchBlock[j].point.y].info.layerType == (int)LayerType.CAGEAROUND)
					{
						matchBlocks.Add(getItemMatchBlock[j]);
					}
					else
					{
						// 이팩트 없이 부딛히면서 터지는 블럭들
						if(getItemMatchBlock[j].info.blockType == (int)BlockType.ITEM && itemBlocks.FindIndex(item => item == getItemMatchBlock[j]) < 0)
						{
							itemBlocks.Add(getItemMatchBlock[j]);
						}
						else if(getItemMatchBlock[j].info.blockType != (int)BlockType.ITEM && matchBlocks.FindIndex(item => item == getItemMatchBlock[j]) < 0)
						{
							matchBlocks.Add(getItemMatchBlock[j]);
						}
					}
				}

				// && binds tighter than ||, so this branch is taken for a POP piece or
				// whenever POP or DRILL is active. These crashes and the BIGPOP/BIGCOLROW/BIGBOMB ones below are
				// awaited in sequence; the others run in parallel.
				if(this.grid.IsExtantBlock(itemBlocks[i]) && itemBlocks[i].info.blockType == (int)BlockType.ITEM && itemBlocks[i].info.detailType == (int)BlockItem.POP || (this.useItem == UseItem.POP || this.useItem == UseItem.DRILL))
				{
					// matchCount counts the crashes started, and completeCount counts their
					// callbacks. The wait at the end compares the two.
					matchCount++;
					yield return this.StartCoroutine(this.CoItemMatchCrash(matchBlocks, isClearAnimation, new System.Action(()=>{
						completeCount++;
					})));
				}
				else
				{
					if(this.grid.IsExtantBlock(itemBlocks[i]) && itemBlocks[i].info.blockType == (int)BlockType.ITEM && (itemBlocks[i].info.detailType == (int)BlockItem.BIGPOP || itemBlocks[i].info.detailType == (int)BlockItem.BIGCOLROW || itemBlocks[i].info.detailType == (int)BlockItem.BIGBOMB))
					{
						matchCount++;
						yield return this.StartCoroutine(this.CoItemMatchCrash(matchBlocks, isClearAnimation, new System.Action(()=>{
							completeCount++;
						})));
					}
					else
					{
						if(this.grid.IsExtantBlock(itemBlocks[i]))
						{
							matchCount++;
							this.StartCoroutine(this.CoItemMatchCrash(matchBlocks, isClearAnimation, new System.Action(()=>{
								completeCount++;
							})));
						}
					}
				}
			}

			itemBlocks.RemoveRange(0, loop);

			// Set back to NONE after the first wave, so later waves use the normal item blast.
			this.useItem = UseItem.NONE;

			if(itemBlocks.Count > 0)
			{
				yield return new WaitForSeconds(0.2f);
			}
		}

		// Waits for the crashes that were started without waiting.
		while(completeCount != matchCount)
		{
			yield return new WaitForEndOfFrame();
		}

		if(complete != null)
			complete();
	}

	// 아이템에 해당되는 블럭들
	IEnumerator CoItemMatchCrash(List<BlockHandler> matchBlocks, bool isClearAnimation = false, System.Action complete = null)
	{
		// Empty lists and destroyed sources still call complete, so callers waiting on counts do
		// not hang.
		if(matchBlocks.Count <= 0)
		{
			if(complete != null)
				complete();
			yield break;
		}

		if(!this.grid.IsExtantBlock(matchBlocks[0]))
		{
			if(complete != null)
				complete();
			yield break;
		}

		List<BlockHandler> matchNonItemBlockItems = new List<BlockHandler>();
		// Position and colour are saved before anything here is destroyed.
		Vector3 position = matchBlocks[0].transform.position;
		BlockColor color = (BlockColor)matchBlocks[0].info.blockColor;

		#region Clear Animation
		// Bonus coin: only during the clear bonus, only for an ITEM source, only on a level's
		// first clear, and only when Random.Range(0,3) returns 0 of 0, 1 and 2, which is one time
		// in three. prevGainCoinCount rises now, and gainCoinCount rises when the coin lands.
		if(isClearAnimation && matchBlocks[0].info.blockType == (int)BlockType.ITEM && !this.currentLevel.record.isClear && UnityEngine.Random.Range (0, 3) == 0)
		{
			int prevCoin = 1;
			this.prevGainCoinCount += prevCoin;

			ClearCoinHandler coin = Widget.Create<ClearCoinHandler>();
			coin.transform.parent = this.transform.parent;
			coin.transform.position = position + Vector3.back * 50;
			coin.name = "clearCoin";
			coin.SetData( walletPoint.transform.position , 0.6f, 0.6f, prevCoin , (m_val) =>
			{
				this.gainCoinCount += m_val;
				walletCount.text = string.Format("{0}",this.gainCoinCount);
				BMSoundHelper.Play("coin_in");
				if(!this.walletParticle.isPlaying) this.walletParticle.Play();
			});
		}
		#endregion
		
		// 아이템으로 반응 여부 확인
		for(int i = 0; i < matchBlocks.Count; i++)
		{
			// A caged block is always kept in the list, so its cage takes the hit. It is marked
			// DESTROY only when its own life is already zero.
			if(this.grid.Layers[matchBlocks[i].point.x, matchBlocks[i].point.y].info.layerType == (int)LayerType.CAGE)
			{
				if(matchBlocks[i].info.blockLife <= 0)
				{
					matchBlocks[i].status = BlockStatus.DESTROY;
				}

				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
			else if(this.grid.Layers[matchBlocks[i].point.x, matchBlocks[i].point.y].info.layerType == (int)LayerType.CAGEAROUND)
			{
				if(matchBlocks[i].info.blockLife <= 0)
				{
					matchBlocks[i].status = BlockStatus.DESTROY;
				}

				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.ITEM) // 아이템 연쇄 작용
			{
				// Hit items are crushed and destroyed here. Their own blasts come from
				// CoNormalItemMatch, which queued them.
				this.CrushAnimation(matchBlocks[i]); // 아이템은 크래쉬 애니메이션을 받아야함
				this.DestoryBlock(matchBlocks[i] , BlockColor.RANDOM);
				matchBlocks[i].status = BlockStatus.DESTROY;
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
			{
				// A 2x2 obstacle hit on several cells is added once, through its root. For
				// example, a bomb covering all four cells of an OWLCANDLEBIG still costs it only
				// one life.
				if(matchNonItemBlockItems.FindIndex(item => item == matchBlocks[i]) < 0)
				{
					matchNonItemBlockItems.Add(matchBlocks[i]);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
			{
				BlockHandler owlcandleBigHandler = this.grid.GetTwoByTwoRoot(matchBlocks[i].point, (int)BlockType.BLOCKER, (int)BlockBlocker.OWLCANDLEBIG);
				if(matchNonItemBlockItems.FindIndex(item => item == owlcandleBigHandler) < 0)
				{
					matchNonItemBlockItems.Add(owlcandleBigHandler);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION)
			{
				if(matchNonItemBlockItems.FindIndex(item => item == matchBlocks[i]) < 0)
				{
					matchNonItemBlockItems.Add(matchBlocks[i]);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTIONNEIGHBOR)
			{
				BlockHandler colorPotionHandler = this.grid.GetTwoByTwoRoot(matchBlocks[i].point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION);
				if(matchNonItemBlockItems.FindIndex(item => item == colorPotionHandler) < 0)
				{
					matchNonItemBlockItems.Add(colorPotionHandler);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2)
			{
				if(matchNonItemBlockItems.FindIndex(item => item == matchBlocks[i]) < 0)
				{
					matchNonItemBlockItems.Add(matchBlocks[i]);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.COLORPOTION2NEIGHBOR)
			{
				BlockHandler colorPotion2Handler = this.grid.GetTwoByTwoRoot(matchBlocks[i].point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION2);
				if(matchNonItemBlockItems.FindIndex(item => item == colorPotion2Handler) < 0)
				{
					matchNonItemBlockItems.Add(colorPotion2Handler);	
				}
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.QUARTZ && matchBlocks[i].info.blockLife > 0)
			{
				if(matchNonItemBlockItems.FindIndex(item => item == matchBlocks[i]) < 0)
				{
					// For QUARTZ with life left, the colour is randomised before the hit.
					matchBlocks[i].SetRandomColor(false);
					matchNonItemBlockItems.Add(matchBlocks[i]);	
				}					
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.BUNNY)
			{
				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.BUTTERFLY)
			{
				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]) && matchBlocks[i].info.blockType == (int)BlockType.BLOCKER && matchBlocks[i].info.detailType == (int)BlockBlocker.BUBBLEPOTION)
			{
				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
			else if(this.grid.IsExtantBlock(matchBlocks[i]))
			{
				// Any other block is marked DESTROY when its life is already zero, then added so
				// it takes the hit.
				if(matchBlocks[i].info.blockLife <= 0)
				{
					matchBlocks[i].status = BlockStatus.DESTROY;
				}
				
				matchNonItemBlockItems.Add(matchBlocks[i]);
			}
		}

		// The drill hits only the first collected block, 0.667 s in, and the crash then waits 0.7
		// s.
		if(this.useItem == UseItem.DRILL)
		{
			this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[0], 0.667f));

			yield return new WaitForSeconds(0.7f);
		}
		else if(matchBlocks[0].info.blockType == (int)BlockType.ITEM && (matchBlocks[0].info.detailType == (int)BlockItem.BOMB || matchBlocks[0].info.detailType == (int)BlockItem.BIGBOMB))
		{	
			// BIGBOMB waits 1.86 s, shakes the board and waits another 0.2 s, 2.06 s in total.
			// BOMB waits 0.2 s. Every target is then hit at once, with the cage effect on caged
			// cells.
			if(matchBlocks[0].info.detailType == (int)BlockItem.BIGBOMB)
			{
				yield return new WaitForSeconds (1.86f);
				this.StartCoroutine(this.ShakeMap(0.2f));
				yield return new WaitForSeconds (0.2f);
			}else{
				yield return new WaitForSeconds(0.2f);
			}

			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					if(this.grid.Layers[matchNonItemBlockItems[i].point.x, matchNonItemBlockItems[i].point.y].info.layerType == (int)LayerType.CAGE ||
					   this.grid.Layers[matchNonItemBlockItems[i].point.x, matchNonItemBlockItems[i].point.y].info.layerType == (int)LayerType.CAGEAROUND)
					{
						this.CrushAnimation(this.grid.Layers[matchNonItemBlockItems[i].point.x, matchNonItemBlockItems[i].point.y]);
					}
					else
					{
						this.CrushAnimation(matchNonItemBlockItems[i]);
					}

					this.DestoryBlock(matchNonItemBlockItems[i]);
				}

			}
		}
		else if( (matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.COL) || this.useItem == UseItem.COL)
		{
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					// The delay grows with row distance: with the source at y 2, a target at y 7
					// breaks after 5*0.05+0.06 = 0.31 s. With the COL power-up, the distance is
					// the row index itself, so the wave starts at row 0. The wait is 0.6 s in both
					// cases.
					int distance = Mathf.Abs(matchNonItemBlockItems[i].point.y - matchBlocks[0].point.y);
					if(this.useItem == UseItem.COL) distance = matchNonItemBlockItems[i].point.y;
					this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[i], distance * 0.05f + 0.06f));
				}
			}
			
			yield return new WaitForSeconds(0.6f);
		}
		else if( (matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.ROW) || this.useItem == UseItem.ROW)
		{
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					// Same as COL along x. With the ROW power-up, the distance is the column
					// index.
					int distance = Mathf.Abs(matchNonItemBlockItems[i].point.x - matchBlocks[0].point.x);
					if(this.useItem == UseItem.ROW) distance = matchNonItemBlockItems[i].point.x;
					this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[i], distance * 0.05f + 0.06f));
				}
			}
			
			yield return new WaitForSeconds(0.6f);
		}		
		else if(matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.COLROW)
		{
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				// The distance is the absolute value of dx+dy. For dx 2 and dy 1 it is 3, so the
				// target breaks at 0.21 s.
				int distance = Mathf.Abs(matchNonItemBlockItems[i].point.x - matchBlocks[0].point.x +
							   (matchNonItemBlockItems[i].point.y - matchBlocks[0].point.y));
				this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[i], distance * 0.05f + 0.06f));
			}
			
			yield return new WaitForSeconds(0.6f);
		}
		else if(matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.BIGCOLROW)
		{
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				int distance = Mathf.Abs(matchNonItemBlockItems[i].point.x - matchBlocks[0].point.x +
							   (matchNonItemBlockItems[i].point.y - matchBlocks[0].point.y));
				// Same distance as COLROW plus one extra second, so for dx 2 and dy 1 the target
				// breaks at 1.21 s. The wait is 1.6 s.
				this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[i], distance * 0.05f + 1.06f));
			}
			
			yield return new WaitForSeconds(1.6f);
		}
		else if(matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.POP || this.useItem == UseItem.POP)
		{			
			BlockHandler cubeItem = null;
			float crushTime = 0f;
			
			// The power-up has no source piece on the board, so a temporary POP block is built at
			// the world origin, 10 units back, with the colour of the first target. It grows over
			// 1 s, and the beams start at the origin.
			if(this.useItem == UseItem.POP)
			{
				cubeItem = Widget.Create<BlockHandler>();
				cubeItem.transform.parent = this.transform;
				cubeItem.transform.position = Vector3.zero + Vector3.back * 10;
				cubeItem.name = "cubeItem";
				cubeItem.transform.localScale = Vector3.zero;

				Data.BlockInfo info = new Data.BlockInfo();
				info.blockType = (int)BlockType.ITEM;
				info.blockColor = matchNonItemBlockItems[0].info.blockColor;
				info.detailType = (int)BlockItem.POP;
				info.blockLife = 0;
				cubeItem.SetData(this.gameObject, new Point(100,100), info, this.currentRate, false);
				cubeItem.sprite.spriteName = "compas";
			
				position = Vector3.zero;	
				
				HOTween.To(cubeItem.gameObject.transform, 1, new TweenParms().Prop("localScale", Vector3.one * Coordinate.sizeX * 2).Ease(EaseType.EaseOutBounce)); // 스케일 64UI(약4*4) 일때 240%
				yield return new WaitForSeconds(1f);
				cubeItem.gameObject.Bounce(0.2f, -1, 0.4f, null);
			}
			else
			{
				foreach(var match in matchNonItemBlockItems)
				{
					if(match != null)
					{
						// Adds 0.1 s per live target, and 1.34 s more when there are any, for the
						// effect's duration.
						crushTime += 0.1f;
					}
				}

				if(matchNonItemBlockItems.Count > 0)
				{
					crushTime += 0.84f;
					crushTime += 0.5f;
				}
				// 비앰 연출 적용
				BlockAnimation.CubeStateCrash(position, crushTime, color);
			}

			// Timeline: 0.5 s, then 0.05 s per beam, then 1.34 s before the targets break. For
			// example, twelve targets break about 2.44 s after the start.
			if(matchNonItemBlockItems.Count > 0 && this.useItem != UseItem.POP)
				yield return new WaitForSeconds(0.5f);

			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					BlockAnimation.CubeBeam(position, matchNonItemBlockItems[i].transform.position, (matchNonItemBlockItems.Count - i) * 0.1f, this.useItem == UseItem.POP);
					yield return new WaitForSeconds (0.05f);
				}
			}

			if(matchNonItemBlockItems.Count > 0)
				yield return new WaitForSeconds(1.34f); // 비앰 연출 적용

			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					this.CrushAnimation(matchNonItemBlockItems[i]);
					this.DestoryBlock(matchNonItemBlockItems[i] , BlockColor.RANDOM);
				}
			}
			
			// The temporary power-up block is destroyed, or the POP source is crushed as the last
			// step.
			if(this.useItem == UseItem.POP)
			{
				this.CrushAnimation(cubeItem);
				GameObject.Destroy(cubeItem.gameObject);
			}
			else
			{
				this.CrushAnimation(matchBlocks[0]);
				this.DestoryBlock(matchBlocks[0] , BlockColor.RANDOM);
			}
		}		
		else if(matchBlocks[0].info.blockType == (int)BlockType.ITEM && matchBlocks[0].info.detailType == (int)BlockItem.BIGPOP)
		{
			// BIGPOP waits 3 s for its animation, then breaks targets by Manhattan distance
			// at 0.05 s per cell. The piece itself breaks last, at the maximum delay.
			BlockAnimation.CubeDoubleCrash(matchBlocks[0].transform.position);
			yield return new WaitForSeconds(3f); // 두줄 후 작동

			float maxTime = 0f;
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					int distance = Mathf.Abs(matchBlocks[0].point.x - matchNonItemBlockItems[i].point.x) +
						           Mathf.Abs(matchBlocks[0].point.y - matchNonItemBlockItems[i].point.y);
					this.StartCoroutine(this.CoDelayItemMatchCrash(matchNonItemBlockItems[i], distance * 0.05f));

					if(maxTime < distance * 0.05f)
					{
						maxTime = distance * 0.05f;
					}
				}
			}

			this.StartCoroutine(this.CoDelayItemMatchCrash(matchBlocks[0], maxTime));

			yield return new WaitForSeconds(maxTime + 0.01f);
		}
		else
		{
			// Any other source, such as a non-item, damages every collected block at once.
			for(int i = 0; i < matchNonItemBlockItems.Count; i++)
			{
				if(matchNonItemBlockItems[i] != null)
				{
					this.CrushAnimation(matchNonItemBlockItems[i]);
					this.DestoryBlock(matchNonItemBlockItems[i] , BlockColor.RANDOM);
				}
			}
		}

		// Completion is reported before comboCount changes, and callers only count the callback.
		if(complete != null)
			complete();

		this.comboCount += matchBlocks.Count;
	}

	/// <summary>
	/// Breaks one block after a delay. A caged cell shows the cage effect, and DestoryBlock sends
	/// the hit to the cage.
	/// </summary>
	IEnumerator CoDelayItemMatchCrash(BlockHandler matchBlock, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(this.grid.Layers[matchBlock.point.x, matchBlock.point.y].info.layerType == (int)LayerType.CAGE ||
		   this.grid.Layers[matchBlock.point.x, matchBlock.point.y].info.layerType == (int)LayerType.CAGEAROUND)
		{
			this.CrushAnimation(this.grid.Layers[matchBlock.point.x, matchBlock.point.y]);
		}
		else
		{
			this.CrushAnimation(matchBlock);
		}
		this.DestoryBlock(matchBlock);
	}

	/// <summary>
	/// Settles the board. Butterflies are cleared first once their mission succeeds. It then loops:
	/// move blocks to their new points, spawn new blocks, wait for both, and remove sinkers that
	/// reached the end, repeating while sinkers keep opening holes. Last, it makes sure a move
	/// exists and refreshes the hints.
	/// </summary>
	IEnumerator CoMoveBlock(bool isClear = false)
	{		
		for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
		{
			if(this.missions[i].IsSuccess() && this.missions[i].IsButterflyMission())
			{
				List<BlockHandler> butterflies = this.grid.GetButterfly();
				for(int j = 0; j < butterflies.Count; j++)
				{
					// Setting DESTROY first sends these blocks through the branch of DestoryBlock
					// that removes them.
					butterflies[j].butterflyStatus = ButterflyStatus.DESTROY;
					this.DestoryBlock(butterflies[j], BlockColor.RANDOM);
				}
			}
		}

		while(true)
		{
			int moveCount = 0;
			int completeCount = 0;
			// The grid works out each block's target point. A block whose movePoint differs from
			// its point is moved.
			grid.SetMoveBlockPoint();

			for(int x = 0; x < Coordinate.width; x++)
			{
				for(int y = 0; y < Coordinate.height; y++)
				{
					if(this.grid.Blocks[x, y] != null && this.grid.Blocks[x, y].point != this.grid.Blocks[x, y].movePoint)
					{
						moveCount++;
						MoveDirectionType direction = MoveDirectionType.DOWN;
						this.StartCoroutine(this.grid.Blocks[x, y].CoStartMove(direction, ()=>{
							completeCount++;
						}));

						// The grid's record is updated right after the move starts, not when the
						// animation ends.
						this.grid.SetBlock(this.grid.Blocks[x, y]);
					}
				}
			}
			
			// CoMoveRemainBlock also lowers every spawn countdown once per call, so each pass of
			// this loop counts as one spawn step.
			yield return this.StartCoroutine(this.CoMoveRemainBlock(isClear));

			while(moveCount != completeCount) 
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Sinker removal opens new holes, so the loop runs again until no sinker is left to
			// remove. The record is saved once per pass that removed any.
			if(this.BreakSinker())
			{
				List<BlockHandler> rootBlocks = this.grid.GetFinalSinker();
				for(int i = 0; i < rootBlocks.Count; i++)
				{
					BMSoundHelper.Play("sinker");
					this.CrushAnimation(rootBlocks[i]);
					this.DestoryBlock(rootBlocks[i], BlockColor.RANDOM);

					DataContainer<Data.Root>.Data.gamedata.record.treasureCount++;
				}

				if(rootBlocks.Count > 0)
				{
					DataContainer<Data.Root>.Data.gamedata.SaveContext();
				}
			}
			else break;
		}
		
		// The reshuffle and hint refresh run only when no block is still moving.
		if(!this.grid.IsMovingBlock())
		{
			yield return this.StartCoroutine (this.CoChangeBlock(false));
			grid.SetBlockState(this.currentLevel.stage);

			this.hintBlocksList.Clear();	
			this.hintBlocksList = this.grid.GetHintLists();
		}
	}
		
	/// <summary>
	/// Plays the effect and sound for a block being hit, chosen by type. It changes no game state.
	/// Null input does nothing, and the 2x2 neighbours pass the call to their root.
	/// </summary>
	void CrushAnimation(BlockHandler crushBlock)
	{
		if(crushBlock == null)
			return;

		Vector3 crushPosition = crushBlock.gameObject.transform.position + Vector3.back * 5;

		if(crushBlock.info.blockType == (int)BlockType.NORMAL)
		{
			BMSoundHelper.Play("jewel");
			BlockAnimation.NormalCrash(crushPosition, (BlockColor)crushBlock.info.blockColor);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.CHAMELEON)
		{
			BlockAnimation.NormalCrash(crushPosition, (BlockColor)crushBlock.info.blockColor);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.OWLCANDLE)
		{
			BlockAnimation.LampCrash(crushPosition, 0);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.BROOCH)
		{
			BlockAnimation.BroochCrash(crushPosition, true);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.LUGGAGE)
		{
			// A LUGGAGE shows the slab effect unless it is on its last life and a mission counts
			// it; in that case only a sound plays.
			if(crushBlock.info.blockLife != 0 || !this.IsMissionBlock(crushBlock.info))
			{
				BlockAnimation.ColorStoneSlabCrash(crushPosition, (BlockColor)crushBlock.info.blockColor, crushBlock.info.blockLife);
			}
			else
			{
				BMSoundHelper.Play ("bag");
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.TILE)
		{
			BlockAnimation.TileCrash(crushPosition, crushBlock.info.blockLife);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.MAGICBALL)
		{
			BlockAnimation.MagicBallCrash(crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.BOMB)
		{
			BlockAnimation.BombCrash(crushPosition, (BlockItem)crushBlock.info.detailType);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.BIGBOMB)
		{
			BlockAnimation.BombxBombCrash(crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.COL)
		{
			BlockAnimation.RocketCrashC(crushBlock.point, crushPosition, (BlockItem)crushBlock.info.detailType, false);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.ROW)
		{
			BlockAnimation.RocketCrashC(crushBlock.point, crushPosition, (BlockItem)crushBlock.info.detailType, false);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.COLROW)
		{
			BlockAnimation.RocketCrashC(crushBlock.point, crushPosition, (BlockItem)crushBlock.info.detailType, false);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && crushBlock.info.detailType == (int)BlockItem.BIGCOLROW)
		{
			BlockAnimation.BombRocketCrash(crushBlock.point, crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.GOLDENROSE)
		{
			if(crushBlock.info.blockLife <= 0)
				BlockAnimation.GoldenRoseCrash(crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.ICE)
		{
			BlockAnimation.IceCrash(crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.ITEM && (crushBlock.info.detailType == (int)BlockItem.POP || crushBlock.info.detailType == (int)BlockItem.BIGPOP))
		{
			
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.BUNNY)
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				// The teapot plays only while a BUNNY block mission is still open, and once for
				// each such mission.
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && crushBlock != null && !this.missions[i].IsSuccess() && this.missions[i].missionInfo.detailType == (int)BlockBlocker.BUNNY)
				{
					crushBlock.teapot.Play(() => { });
				}
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.BUTTERFLY)
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && crushBlock != null && !this.missions[i].IsSuccess() && this.missions[i].missionInfo.detailType == (int)BlockBlocker.BUTTERFLY)
				{
					crushBlock.butterflyChest.Play(() => { });
				}
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.QUARTZ)
		{
			if(crushBlock.info.blockLife <= 0)
			{
				BlockAnimation.NormalCrash(crushPosition, (BlockColor)crushBlock.info.blockColor);
			}
			else
			{
				BMSoundHelper.Play("quartz");
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.HAT)
		{
			BMSoundHelper.Play("hat");
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.HARP)
		{
			BlockAnimation.StoneCrash(crushPosition);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.LAMP)
		{
			if(crushBlock.info.blockLife > 0)
			{
				BlockAnimation.LampCrash(crushPosition, 0);
			}
			else
			{
				BlockAnimation.ComposesCrash(crushPosition);
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.CUSHION)
		{
			if(!this.IsMissionBlock(crushBlock.info))
			{
				BlockAnimation.ColorMagicBallCrash(crushPosition, (BlockColor)crushBlock.info.blockColor);
			}
			BMSoundHelper.Play("cushion");
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.POTION)
		{
			crushBlock.StartShakeAnimation();
			if(!this.IsMissionBlock(crushBlock.info))
			{
				// The cup shown is the one for the current life. Mission potions play only a
				// sound.
				GameObject cup = crushBlock.silvercup.GetLastCup(crushBlock.info.blockLife);
				BlockAnimation.CrystalCrash(cup.transform.position + Vector3.back * 5, 0);
				BMSoundHelper.Play("potion_destroy");
			}
			else
			{
				BMSoundHelper.Play("potion");
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.COLORPOTION)
		{
			crushBlock.StartShakeAnimation();
			if(!this.IsMissionBlock(crushBlock.info))
			{
				GameObject cup = crushBlock.colorsilvercup.GetLastCup(crushBlock.info.blockLife);
				BlockAnimation.CrystalCrash(cup.transform.position + Vector3.back * 5, crushBlock.info.blockColor);
				BMSoundHelper.Play("potion_destroy");
			}
			else
			{
				BMSoundHelper.Play("potion");
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.POTIONNEIGHBOR)
		{
			BlockHandler root = this.grid.GetTwoByTwoRoot(crushBlock.point, (int)BlockType.BLOCKER, (int)BlockBlocker.POTION);
			this.CrushAnimation(root);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.COLORPOTIONNEIGHBOR)
		{
			BlockHandler root = this.grid.GetTwoByTwoRoot(crushBlock.point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION);
			this.CrushAnimation(root);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && (crushBlock.info.detailType == (int)BlockBlocker.HONEY || crushBlock.info.detailType == (int)BlockBlocker.HONEYEMPTY))
		{
			BlockAnimation.HoneyCrash(crushPosition, crushBlock.info.blockLife);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.COLORPOT)
		{
			BlockAnimation.TreasureChestCrash(crushPosition, "magicball");
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.HONEYJAR)
		{
			BlockAnimation.HoneyjarCrash(crushPosition, crushBlock.info.blockLife);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.BATH)
		{
			BlockAnimation.BathCrash(crushBlock.gameObject.transform.position + Vector3.back * 10);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
		{
			// The effect is moved half a cell in x and y, toward the x+1 and y+1 cells that
			// DestoryBlock clears with the root.
			BlockAnimation.OwlcandleBigCrash(crushPosition + Vector3.right * (Coordinate.sizeX / 2f) + Vector3.up * (Coordinate.sizeY / 2f), crushBlock.info.blockLife);
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.CRYSTAL)
		{
			if(crushBlock.info.blockLife <= 0)
			{
				BlockAnimation.CrystalBallCrash(crushPosition);
			}
			else
			{
				BlockAnimation.CrystalBallOn(crushPosition);
			}
		}
		else if(crushBlock.info.blockType == (int)BlockType.BLOCKER && crushBlock.info.detailType == (int)BlockBlocker.METALBOX)
		{
			BlockAnimation.MetalCrash(crushPosition);
		}
	}
	
	/// <summary>
	/// Effect for the armed power-up. The branch follows this.useItem, and the colour is used only
	/// by the brush. The drill also shakes the board after 0.6 s, and the line power-ups turn the
	/// world position into a board point for the rocket.
	/// </summary>
	void CrushItemAnimation(UseItem item, Vector3 position, int color = 0)
	{
		if(this.useItem == UseItem.DRILL)
		{
			BlockAnimation.DrillCrash(position + Vector3.back * 10);
			this.StartCoroutine(this.ShakeMap(0.6f));
		}
		else if(this.useItem == UseItem.COL)
		{
			Point point = Coordinate.WorldToPuzzle(this.transform.InverseTransformPoint(position));
			BlockAnimation.RocketCrashC(point, position + Vector3.back * 10, BlockItem.COL, true);
		}
		else if(this.useItem == UseItem.ROW)
		{
			Point point = Coordinate.WorldToPuzzle(this.transform.InverseTransformPoint(position));
			BlockAnimation.RocketCrashC(point, position + Vector3.back * 10, BlockItem.ROW, true);
		}
		else if(this.useItem == UseItem.BRUSH)
		{
			BlockAnimation.BrushCrash(position + Vector3.back * 50, color);
		}
	}

	/// <summary>
	/// Cage layers and bubbles get their effects. Other layer types get none.
	/// </summary>
	void CrushAnimation(LayerHandler crushLayer)
	{
		if(crushLayer.info.layerType == (int)LayerType.CAGE)
		{
			BlockAnimation.CageCrash(crushLayer.gameObject.transform.position + Vector3.back * 5);
		}
		else if(crushLayer.info.layerType == (int)LayerType.CAGEAROUND)
		{
			BlockAnimation.CageCrash(crushLayer.gameObject.transform.position + Vector3.back * 5);
		}
		else if(crushLayer.info.layerType == (int)LayerType.BUBBLE)
		{
			BlockAnimation.ShellCrash(crushLayer.gameObject.transform.position + Vector3.back * 5, "bubble_sfx2");
		}
	}

	/// <summary>
	/// Three offsets of 0.1 units, 0.07 s apart, after the delay, then the board returns to
	/// originPosition and the roots to zero. It ends delay+0.21 s after it starts.
	/// </summary>
	IEnumerator ShakeMap(float delay)
	{
		yield return new WaitForSeconds(delay);

		this.transform.localPosition = this.originPosition + Vector3.up * 0.1f + Vector3.left * 0.1f;
		this.topRoot.transform.localPosition = Vector3.zero + Vector3.up * -0.1f;
		this.bottomRoot.transform.localPosition = Vector3.zero + Vector3.left * -0.1f;

		yield return new WaitForSeconds(0.07f);
		this.transform.localPosition = this.originPosition + Vector3.up * -0.1f + Vector3.left * -0.1f;
		this.topRoot.transform.localPosition = Vector3.zero + Vector3.up * 0.1f + Vector3.left * -0.1f;
		this.bottomRoot.transform.localPosition = Vector3.zero + Vector3.left * -0.05f;
		
		yield return new WaitForSeconds(0.07f);
		this.transform.localPosition = this.originPosition + Vector3.up * 0.1f;
		this.topRoot.transform.localPosition = Vector3.zero + Vector3.up * -0.1f + Vector3.left * 0.1f;
		this.bottomRoot.transform.localPosition = Vector3.zero + Vector3.up * -0.05f;
		
		yield return new WaitForSeconds(0.07f);
		this.transform.localPosition = this.originPosition;
		this.topRoot.transform.localPosition = Vector3.zero;
		this.bottomRoot.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Applies one hit to a block. The info is copied before any change, so DestoryLayer judges the
	/// hit by the block as it was. rootColor matters only for COLORPOTION2. Branches that finish
	/// the block reset its status and pass the hit to the layer beneath.
	/// </summary>
	void DestoryBlock(BlockHandler destroyBlock, BlockColor rootColor = BlockColor.RANDOM)
	{
		if(destroyBlock == null)
			return;

		Data.BlockInfo crushInfo = new Data.BlockInfo();
		crushInfo.blockType = destroyBlock.info.blockType;
		crushInfo.blockColor = destroyBlock.info.blockColor;
		crushInfo.detailType = destroyBlock.info.detailType;
		crushInfo.blockLife = destroyBlock.info.blockLife;

		// A cage takes the hit, and the block's status goes back to NONE so it can be hit again.
		if(this.grid.Layers[destroyBlock.point.x, destroyBlock.point.y] != null)
		{
			// A cage (CAGE or CAGEAROUND) takes the hit in place of the block, which is left intact.
			if(this.grid.Layers[destroyBlock.point.x, destroyBlock.point.y].info.layerType == (int)LayerType.CAGE || this.grid.Layers[destroyBlock.point.x, destroyBlock.point.y].info.layerType == (int)LayerType.CAGEAROUND)
			{
				destroyBlock.status = BlockStatus.NONE;
				this.DestoryLayer(destroyBlock.point, crushInfo);
				return;
			}
		}
           
		// A BROOCH is removed only when IsDestroyBrooch allows it. Either way this branch returns
		// early, so no layer damage and no status reset happen.
		if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.BROOCH)
		{
			if(destroyBlock.IsDestroyBrooch())
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
					{
						this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
					}
				}		

				this.grid.BlockDestroy(destroyBlock.point);
			}
			return;
		}

		// A POTION counts for its missions at every hit while its life is zero or more. For
		// example, life 2 takes three hits: 2 to 1, 1 to 0, then removal of all four cells, from
		// the root at point to x+1 and y+1.
		if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.POTION)
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null && destroyBlock.info.blockLife >= 0)
				{
					GameObject cup = destroyBlock.silvercup.GetLastCup(destroyBlock.info.blockLife);
					this.missions[i].UpdateMission(destroyBlock.info, cup.transform.position);
				}
			}

			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife -= 1;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				destroyBlock.info.blockLife--;
				this.grid.BlockDestroy(destroyBlock.point);
				Point point = destroyBlock.point;
				this.grid.BlockDestroy(new Point(point.x + 1, point.y));
				this.grid.BlockDestroy(new Point(point.x + 1, point.y + 1));
				this.grid.BlockDestroy(new Point(point.x, point.y + 1));
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.POTIONNEIGHBOR)
		{
			// A neighbour cell sends the hit to its root. The layer damage at the end still uses
			// the neighbour's own point.
			BlockHandler silvercupHandler = this.grid.GetTwoByTwoRoot(destroyBlock.point, (int)BlockType.BLOCKER, (int)BlockBlocker.POTION);
			this.DestoryBlock(silvercupHandler);
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.COLORPOTION)
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null && destroyBlock.info.blockLife >= 0)
				{
					GameObject cup = destroyBlock.colorsilvercup.GetLastCup(destroyBlock.info.blockLife);
					this.missions[i].UpdateMission(destroyBlock.info, cup.transform.position);
				}
			}
			
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife -= 1;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				destroyBlock.info.blockLife--;
				this.grid.BlockDestroy(destroyBlock.point);
				Point point = destroyBlock.point;
				this.grid.BlockDestroy(new Point(point.x + 1, point.y));
				this.grid.BlockDestroy(new Point(point.x + 1, point.y + 1));
				this.grid.BlockDestroy(new Point(point.x, point.y + 1));
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
		{
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife -= 1;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				// Missions count a big owl candle only on its final hit, with an offset of half a
				// cell.
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
					{
						this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position, new Vector3(Coordinate.size * 0.5f, Coordinate.size * 0.5f, 0), 2f);
					}
				}

				destroyBlock.info.blockLife--;
				this.grid.BlockDestroy(destroyBlock.point);
				Point point = destroyBlock.point;
				this.grid.BlockDestroy(new Point(point.x + 1, point.y));
				this.grid.BlockDestroy(new Point(point.x + 1, point.y + 1));
				this.grid.BlockDestroy(new Point(point.x, point.y + 1));
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
		{
			BlockHandler owlcandleBigHandler = this.grid.GetTwoByTwoRoot(destroyBlock.point, (int)BlockType.BLOCKER, (int)BlockBlocker.OWLCANDLEBIG);
			this.DestoryBlock(owlcandleBigHandler);
		}
		else if(destroyBlock.info.blockType == (int)BlockType.SINKER && destroyBlock.info.detailType == (int)BlockSinker.BIGSINKER)
		{
			// A BIGSINKER is removed in one hit, all four cells together.
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
				{
					this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position, new Vector3(Coordinate.size * 0.5f, Coordinate.size * 0.5f, 0), 2f);
				}
			}
			
			Point point = destroyBlock.point;
			this.grid.BlockDestroy(destroyBlock.point);
			this.grid.BlockDestroy(new Point(point.x + 1, point.y));
			this.grid.BlockDestroy(new Point(point.x + 1, point.y + 1));
			this.grid.BlockDestroy(new Point(point.x, point.y + 1));
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.COLORPOTIONNEIGHBOR)
		{
			BlockHandler colorPotionHandler = this.grid.GetTwoByTwoRoot(destroyBlock.point, (int)BlockType.BLOCKER, (int)BlockBlocker.COLORPOTION);
			this.DestoryBlock(colorPotionHandler);
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.COLORPOTION2)
		{
			BlockColor color;
			// With no match colour, the potion picks a colour from itself. If it refuses the
			// colour, the method returns with no mission count and no layer damage.
			if(rootColor == BlockColor.RANDOM)
			{
				color = destroyBlock.colorpotion2.GetRandomColor();
			}
			else
			{
				color = rootColor;
			}
			
			if(!destroyBlock.SetColorPotion2Color(color)) return;
			
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
				{
					// The block's colour is set only inside this loop, so it changes only when a
					// BLOCK mission exists.
					destroyBlock.info.blockColor = (int)color;
					this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.colorpotion2.GetCrushObject(color).transform.position);
				}
			}
			
			if(destroyBlock.IsDestroyColorPotion2())
			{
				Point point = destroyBlock.point;
				this.grid.BlockDestroy(new Point(point.x + 1, point.y));
				this.grid.BlockDestroy(new Point(point.x + 1, point.y + 1));
				this.grid.BlockDestroy(new Point(point.x, point.y + 1));
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.GOLDENROSE)  //황금장미는 파괴되지 않음
		{
			// A GOLDENROSE counts for its missions only on the hit that finds it at life 0, which
			// is the hit that removes it.
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null && destroyBlock.info.blockLife == 0)
				{
					this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
				}
			}
			
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife -= 1;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				destroyBlock.info.blockLife--;
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.BUNNY)  
		{
			// A BUNNY is never removed here. Each hit while a BUNNY mission is open counts once
			// for each such mission, using a copy with life and colour 0 and a slightly moved
			// position.
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null && !this.missions[i].IsSuccess() && this.missions[i].missionInfo.detailType == (int)BlockBlocker.BUNNY)
				{
					Data.BlockInfo countInfo = new Data.BlockInfo(destroyBlock.info.blockType, destroyBlock.info.detailType, 0, 0);
					Vector3 pos = destroyBlock.transform.position;
					pos.x -= 0.007f;
					pos.y += 0.5f;

					this.missions[i].UpdateMission(countInfo, pos, Vector3.up * (Coordinate.sizeY / 2f));
					BMSoundHelper.Play("teapot");
				}
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.BUTTERFLY)  
		{
			// A butterfly with NONE status only counts a hit for an open mission. One marked
			// DESTROY by CoMoveBlock is removed with its effect.
			if(destroyBlock.butterflyStatus == ButterflyStatus.NONE)
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null && !this.missions[i].IsSuccess() && this.missions[i].missionInfo.detailType == (int)BlockBlocker.BUTTERFLY)
					{
						Data.BlockInfo countInfo = new Data.BlockInfo(destroyBlock.info.blockType, destroyBlock.info.detailType, 0, 0);
						Vector3 pos = destroyBlock.transform.position;
						
						this.missions[i].UpdateMission(countInfo, pos, Vector3.up * (Coordinate.sizeY / 1.5f));
						BMSoundHelper.Play("tile");
					}
				}
			}
			else if(destroyBlock.butterflyStatus == ButterflyStatus.DESTROY)
			{
				BlockAnimation.ButterflyChestCrash(destroyBlock.transform.position);
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.QUARTZ)
		{
			// When a QUARTZ reaches zero life with a RANDOM colour, it gets a random colour so it
			// can match from then on.
			if(destroyBlock.info.blockLife > 0)
			{
				// QUARTZ with life 2 takes two hits to reach 0, and a third hit counts it and
				// removes it.
				destroyBlock.info.blockLife--;
				if(destroyBlock.info.blockLife == 0 && destroyBlock.info.blockColor == (int)BlockColor.RANDOM)
				{
					destroyBlock.SetRandomColor(false);
				}
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
					{
						this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
					}
				}
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.MANDRAKE)
		{
			// The status is set after the redraw and marks a MANDRAKE that took a hit this turn.
			// At zero life the next hit counts it and removes it.
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife--;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
				
				destroyBlock.mandrakeStatus = MandrakeStatus.CHANGE;
			}
			else
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
					{
						this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
						BMSoundHelper.Play ("mandrake_out");
					}
				}
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.CRYSTAL)
		{
			// CRYSTAL works like MANDRAKE: it loses one life and is marked CHANGE per hit, and at
			// zero life it is counted and removed.
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife--;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
				
				destroyBlock.crystalStatus = CrystalStatus.CHANGE;
			}
			else
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
					{
						this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
						BMSoundHelper.Play("brooch");
					}
				}
				this.grid.BlockDestroy(destroyBlock.point);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.LAMP)
		{
			// LAMP loses one life per hit and is redrawn. Only at zero does the change below
			// happen.
			if(destroyBlock.info.blockLife > 0)
			{
				destroyBlock.info.blockLife -= 1;
				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
			else
			{
				// At zero life, a LAMP becomes a random item (Random.Range(1,5) gives
				// COL to POP). A POP gets a concrete colour; the others become RANDOM.
				destroyBlock.info.blockType = (int)BlockType.ITEM;
				destroyBlock.info.detailType = UnityEngine.Random.Range(1,5);
				destroyBlock.info.blockLife = 0;
				
				if(destroyBlock.info.detailType == (int)BlockItem.POP)
				{
					destroyBlock.SetRandomColor(false);
				}
				else
				{
					destroyBlock.info.blockColor = (int)BlockColor.RANDOM;
				}

				this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.BUBBLEPOTION)
		{
			// A BUBBLEPOTION is never removed. When the first bubble mission still needs more
			// bubbles than the board has, for example 5 needed and 3 present, one random target
			// bubble gets the potion effect.
			int remainBubbleCount = 0;
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.LAYER && this.missions[i].missionInfo.type == (int)LayerType.BUBBLE)
				{
					remainBubbleCount = this.missions[i].RemainCount;
					break;
				}
			}

			if(remainBubbleCount > this.grid.GetBubbleCount())
			{
				List<LayerHandler> targetBubbles = this.grid.GetTargetPotionBubbles();
				if(targetBubbles.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, targetBubbles.Count);
					targetBubbles[index].PlayBubblePotion(destroyBlock.transform.position);
					destroyBlock.bubblePotion.Play(() => { });
				}
			}
		}
		else if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.BATH)
		{
			// Every bath bubble plays from the first one's position. Each LAYER mission is then
			// told the current bubble count before the bath itself is counted and removed.
			List<LayerHandler> bathBubbles = this.grid.GetTargetBathBubbles(new Point(destroyBlock.point.x, destroyBlock.point.y));
			for(int i = 0; i < bathBubbles.Count; i++)
			{
				bathBubbles[i].PlayBath(bathBubbles[0].transform.position, 0.3f);
			}

			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.LAYER)
				{
					this.missions[i].IncreaseBubbleMission(this.grid.GetBubbleCount());
				}
			}

			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
				{
					this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
				}
			}
			this.grid.BlockDestroy(destroyBlock.point);
		}
		else if(destroyBlock.info.blockLife > 0)
		{
			destroyBlock.info.blockLife -= 1;
			this.grid.CreateBlock(this.gameObject, destroyBlock.point, destroyBlock.info, this.currentRate, null);
		}
		else
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && destroyBlock != null)
				{
					this.missions[i].UpdateMission(destroyBlock.info, destroyBlock.transform.position);
				}
			}
			
			// Breaking an ice block stops CoSetIce from spreading ice this turn.
			if(destroyBlock.info.blockType == (int)BlockType.BLOCKER && destroyBlock.info.detailType == (int)BlockBlocker.ICE)  
			{
				iceCount++;
			}
			this.grid.BlockDestroy(destroyBlock.point);
		}
		
		if(destroyBlock != null)
		{
			destroyBlock.status = BlockStatus.NONE;
		}
		// Every branch that did not return ends by passing the pre-hit copy to the layer beneath.
		this.DestoryLayer(destroyBlock.point, crushInfo);
	}

	/// <summary>
	/// Damages the layer under a hit cell. Cages (CAGE and CAGEAROUND) always take the hit; a BUBBLE takes it
	/// only when IsBubbleDestroy allows. At zero life the layer is set to NONE after the missions
	/// are updated.
	/// </summary>
	void DestoryLayer(Point point, Data.BlockInfo info)
	{
		if(this.grid.Layers[point.x, point.y].info.layerType == (int)LayerType.BUBBLE && IsBubbleDestroy(info)
		   || this.grid.Layers[point.x, point.y].info.layerType == (int)LayerType.CAGE
		   || this.grid.Layers[point.x, point.y].info.layerType == (int)LayerType.CAGEAROUND)
		{
			// A layer with layerLife 1 takes two hits: 1 to 0 with a redraw, then the missions are
			// counted and it becomes NONE.
			if(this.grid.Layers[point.x, point.y].info.layerLife > 0)
			{
				this.grid.Layers[point.x, point.y].info.layerLife -= 1;
				this.CrushAnimation(this.grid.Layers[point.x, point.y]);
				this.grid.CreateLayer(point, this.grid.Layers[point.x, point.y].info, this.grid.Layers[point.x, point.y].sinkerDirection);
			}
			else
			{
				for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
				{
					if(this.missions[i].missionInfo.missionType == (int)MissionType.LAYER)
					{
						this.missions[i].UpdateMission(this.grid.Layers[point.x, point.y].info, this.grid.Layers[point.x, point.y].transform.position, Vector3.zero);
					}
				}

				this.CrushAnimation(this.grid.Layers[point.x, point.y]);
				// The layer becomes NONE and is recreated with the same sinker direction.
				this.grid.Layers[point.x, point.y].info.layerType = (int)LayerType.NONE;
				this.grid.CreateLayer(point, this.grid.Layers[point.x, point.y].info, this.grid.Layers[point.x, point.y].sinkerDirection);
			}
		}
	}

	/// <summary>
	/// Passes the call on to the grid at the end of every valid turn.
	/// </summary>
	void SetInitAction()
	{
		grid.SetInitAction();
	}

	#region Mission
	/// <summary>
	/// True when any BLOCK mission counts this block. Only widgets up to missionInfo.Length are
	/// asked.
	/// </summary>
	bool IsMissionBlock(Data.BlockInfo info)
	{
		for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
		{
			if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK && this.missions[i].IsCheckMission(info))
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Same test against LAYER missions for layer info.
	/// </summary>
	bool IsMissionBlock(Data.LayerInfo info)
	{
		for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
		{
			if(this.missions[i].missionInfo.missionType == (int)MissionType.LAYER && this.missions[i].IsCheckMission(info))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Blockers do not pop bubbles, except the CHAMELEON. All other block types do.
	/// </summary>
	bool IsBubbleDestroy(Data.BlockInfo info)
	{
		if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.CHAMELEON)
		{
			return true;
		}
		else if(info.blockType == (int)BlockType.BLOCKER)
		{
			return false;
		}
       
		return true;
	}
	
	/// <summary>
	/// The multi-cell pieces, 2x2 potions, owl candles and big sinkers, do not shake on an invalid
	/// tap. Every other block does.
	/// </summary>
	bool IsShakeBlock(Data.BlockInfo info)
	{
		if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.POTION)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.POTIONNEIGHBOR)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.COLORPOTION)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.COLORPOTIONNEIGHBOR)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.OWLCANDLEBIG)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.OWLCANDLEBIGNEIGHBOR)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.SINKER && info.detailType == (int)BlockSinker.BIGSINKER)
		{
			return false;
		}
		else if(info.blockType == (int)BlockType.SINKER && info.detailType == (int)BlockSinker.BIGSINKERNEIGHBOR)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Decides whether the armed power-up can target this block. Drill, column and row can always
	/// hit caged cells, but not a SINKER, BROOCH or MIRRORON. POP needs a plain block. The
	/// brush needs a NORMAL block or a CHAMELEON.
	/// </summary>
	bool IsVaildItem(BlockHandler touchBlock)
	{
		Data.BlockInfo info = touchBlock.info;
		if(this.useItem == UseItem.DRILL)
		{
			if( this.grid.Layers[touchBlock.point.x, touchBlock.point.y].info.layerType == (int)LayerType.CAGE || this.grid.Layers[touchBlock.point.x, touchBlock.point.y].info.layerType == (int)LayerType.CAGEAROUND)
			{
				return true;	
			}

			if(info.blockType == (int)BlockType.SINKER)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.BROOCH)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.MIRRORON)
			{
				return false;
			}
		}
		else if(this.useItem == UseItem.COL || this.useItem == UseItem.ROW)
		{
			if( this.grid.Layers[touchBlock.point.x, touchBlock.point.y].info.layerType == (int)LayerType.CAGE || this.grid.Layers[touchBlock.point.x, touchBlock.point.y].info.layerType == (int)LayerType.CAGEAROUND)
			{
				return true;	
			}
			
			if(info.blockType == (int)BlockType.SINKER)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.BROOCH)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.MIRRORON)
			{
				return false;
			}
		}
		else if(this.useItem == UseItem.POP)
		{
			if(info.blockType == (int)BlockType.ITEM)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.SINKER)
			{
				return false;
			}
			else if(info.blockType == (int)BlockType.BLOCKER)
			{
				return false;
			}
		}
		else if(this.useItem == UseItem.BRUSH)
		{
			if(info.blockType == (int)BlockType.NORMAL)
			{
				return true;
			}
			else if(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.CHAMELEON)
			{
				return true;
			}
		   
			return false;
		}	
		
		// Anything not refused above is accepted.
		return true;
	}
	
	/// <summary>
	/// True when the grid reports any sinker ready to leave. CoMoveBlock then fetches that list
	/// again to remove them.
	/// </summary>
	bool BreakSinker()
	{
		bool result = false;
		
		List<BlockHandler> rootBlocks = this.grid.GetFinalSinker();
		// 발판이 남아있는 것 확인
		for(int i = 0; i < rootBlocks.Count; i++)
		{
			result = true;
		}

		return result;
	}

	#endregion

	/// <summary>
	/// Fills holes with new random NORMAL blocks that drop in from above, then turns some of them
	/// into level spawns. Each call lowers every countdown by one, and the coroutine ends when
	/// every drop has finished.
	/// </summary>
	IEnumerator CoMoveRemainBlock(bool isClear = false)
	{
		for(int i = 0; i < this.spawnIntervals.Count; i++)
		{
			this.spawnIntervals[i] = this.spawnIntervals[i] - 1;
		}

		List<BlockHandler> moveList = new List<BlockHandler>();
		int moveCount = 0;
		int completeCount = 0;
		for(int x = 0; x < Coordinate.width; x++)
		{
			int nowDistance = 10;
			int bottomIndex = 0;
			// Scans the column from index height-1 down. The first fixed block or fixed layer
			// found stops the scan, and only cells above it, from y+1, are filled.
			for(int y = Coordinate.height - 1; y >= 0; y--)
			{
				if(!this.grid.IsExtantBlock(this.grid.Blocks[x, y]))
				{
					continue;
				}

				if(this.grid.IsFixedBlock(this.grid.Blocks[x, y]) || this.grid.IsFixedLayer(this.grid.Layers[x, y]))
				{
					bottomIndex = y + 1;
					break;
				}
			}

			int index = 0;
			for(int y = bottomIndex; y < Coordinate.height; y++)
			{
				if(!this.grid.IsExtantBlock(this.grid.Blocks[x, y]) && this.grid.Layers[x, y] != null && !this.grid.IsFixedLayer(this.grid.Layers[x, y]))
				{
					moveCount++;
					
					Data.BlockInfo jewel = new Data.BlockInfo();
					jewel.blockType = (int)BlockType.NORMAL;
					jewel.detailType = 0;
					jewel.blockColor = (int)BlockColor.RANDOM;
					
					if(isClear)
					{
						// During the clear bonus, new blocks skip the level's cascade data.
						this.grid.CreateBlock(this.gameObject, new Point(x, y), jewel, this.currentRate, null, false, false);
					}
					else
					{
						this.grid.CreateBlock(this.gameObject, new Point(x, y), jewel, this.currentRate, this.currentLevel.cascadeInfo, false, false);
					}
					this.grid.Blocks[x, y].action = BlockAction.NONACTION;

					// The first new block in a column starts at row 10, the next at row 11 plus
					// 0.4 units more, and so on, 0.5 units back, so each column's blocks drop in
					// one after another.
					this.grid.Blocks[x, y].transform.localPosition = Coordinate.PuzzleToWorld(x, nowDistance) + (Vector3.up * index * 0.4f) + Vector3.back * 0.5f;
					this.StartCoroutine(this.grid.Blocks[x, y].CsetStartRemain(MoveDirectionType.DOWN, ()=>{
						completeCount++;
					}));
					nowDistance++;

					moveList.Add(this.grid.Blocks[x, y]);
					
					index++;
				}
			}
		}
		
		for(int s = 0; s < this.spawnIntervals.Count; s++)
		{
			Data.BlockInfo jewel = new Data.BlockInfo();
			jewel.blockType = this.currentLevel.spawnInfo[s].blockType;
			jewel.detailType = this.currentLevel.spawnInfo[s].detailType;

			int matchSpawnCount = this.grid.GetBlockTypeCount(jewel);
			// At the maximum, the countdown is set to interval+1, so after the next call's
			// decrement it reads interval again.
			if(matchSpawnCount >= this.currentLevel.spawnInfo[s].max)
			{
				this.spawnIntervals[s] = this.currentLevel.spawnInfo[s].interval + 1;
			}

			if(this.spawnIntervals[s] <= 0 || matchSpawnCount < this.currentLevel.spawnInfo[s].min)
			{
				// The amount is capped at the maximum. For example, max 4, three on the board and
				// spawnCount 2 give 1.
				int spawnCount = (matchSpawnCount + this.currentLevel.spawnInfo[s].spawnCount > this.currentLevel.spawnInfo[s].max ? this.currentLevel.spawnInfo[s].max - matchSpawnCount : this.currentLevel.spawnInfo[s].spawnCount);
				for(int j = 0; j < spawnCount; j++)
				{
					int index = -1;
					// If several missions match the spawn type, the last one found is used.
					for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
					{
						if(this.currentLevel.spawnInfo[s].blockType == this.missions[i].missionInfo.type && this.currentLevel.spawnInfo[s].detailType == this.missions[i].missionInfo.detailType)
						{
							index = i;
						}
					}
					
					// Spawning stops once a related mission's remaining count is covered by blocks
					// already on the board, except for the CHAMELEON blocker mission.
					if(index >= 0 && !(this.missions[index].missionInfo.type == (int)BlockType.BLOCKER && this.missions[index].missionInfo.detailType == (int)BlockBlocker.CHAMELEON)
					   && this.missions[index].RemainCount - matchSpawnCount <= 0)
					{
						break;
					}
					
					// With no candidate in the allowed columns, this pass spawns nothing and the
					// loop goes on.
					List<BlockHandler> copyMoveList = GetSpawnValidMoveList(moveList, this.currentLevel.spawnInfo[s]);
					if(copyMoveList.Count > 0)
					{
						int rangeIndex = UnityEngine.Random.Range(0, copyMoveList.Count);
						
						BlockHandler block = copyMoveList[rangeIndex];
						int removeIndex = moveList.FindIndex(_block => _block == copyMoveList[rangeIndex]);
						
						if(removeIndex >= 0)
						{
							moveList.RemoveAt(removeIndex);
						}
						
						copyMoveList.RemoveAt(rangeIndex);
						
						block.info.blockType = this.currentLevel.spawnInfo[s].blockType;
						block.info.blockColor = this.currentLevel.spawnInfo[s].blockColor;
						block.info.detailType = this.currentLevel.spawnInfo[s].detailType;
						block.info.blockLife = this.currentLevel.spawnInfo[s].blockLife;
						
						// The drop position is saved and restored around CreateBlock, so the
						// spawned block keeps falling from where it was.
						Vector3 pos = block.transform.localPosition;
						this.grid.CreateBlock(this.gameObject, block.point, block.info, this.currentRate, null, false, false);
						block.transform.localPosition = pos;
						
						// A spawn sets the countdown back to interval, and the count feeds the
						// mission check above.
						this.spawnIntervals[s] = this.currentLevel.spawnInfo[s].interval;
						matchSpawnCount++;
					}
				}
			}
		}

		while(moveCount != completeCount)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// With no column list, every new block qualifies. Otherwise they are grouped in cols order,
	/// and a column listed twice is included twice.
	/// </summary>
	List<BlockHandler> GetSpawnValidMoveList(List<BlockHandler> moveList, Data.SpawnInfo spawnInfo)
	{
		List<BlockHandler> resultList = new List<BlockHandler>();
		if(spawnInfo.cols == null || spawnInfo.cols.Length <= 0)
		{
			for(int i = 0; i < moveList.Count; i++)
			{
				resultList.Add(moveList[i]);
			}
		}
		else
		{
			for(int i = 0; i < spawnInfo.cols.Length; i++)
			{
				for(int j = 0; j < moveList.Count; j++)
				{
					if(spawnInfo.cols[i] == moveList[j].point.x)
					{
						resultList.Add(moveList[j]);
					}
				}
			}
		}

		return resultList;
	}

	/// <summary>
	/// Sinkers fall DOWN only if some BLOCK mission has type SINKER; otherwise there is no sinker
	/// direction.
	/// </summary>
	BlockSinkerDirection GetSinkerArrow()
	{
		BlockSinkerDirection result = BlockSinkerDirection.NONE;

		if(this.currentLevel.missionInfo != null)
		{
			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.currentLevel.missionInfo[i].missionType == (int)MissionType.BLOCK && this.currentLevel.missionInfo[i].type == (int)BlockType.SINKER)
				{
					result = BlockSinkerDirection.DOWN;
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// The grid flips trap layers and returns the ones that changed. Any change gives a 0.167 s
	/// wait and a sound.
	/// </summary>
	IEnumerator CoChangeTrapLayer(System.Action<float> returnTime)
	{
		List<LayerHandler> sealLayers = grid.ChangeTrapLayer();
		if(sealLayers.Count > 0)
		{
			BMSoundHelper.Play("trap");
			returnTime(0.167f);
		}
		else
		{
			returnTime(0f);
		}

		for(int i = 0; i < sealLayers.Count; i++)
		{
			bool isSeal = (sealLayers[i].info.layerType == (int)LayerType.TRAP_BROCKEN ? true : false);
			
			BlockAnimation.TrapChange(sealLayers[i].gameObject.transform.position + Vector3.back * 5, sealLayers[i].gameObject, isSeal);
		}

		yield break;
	}
	
	/// <summary>
	/// For each dust layer, the valid points are fetched again. CoChangeDustAnimation changes both
	/// layer types before its first yield, so each fetch already sees the earlier moves. Any move
	/// gives a 0.84 s wait.
	/// </summary>
	IEnumerator CoChangeDustLayer(System.Action<float> returnTime)
	{
		List<LayerHandler> dustLayers = this.grid.GetDustLayers();
		
		bool isDustAction = false;
		for(int i = 0; i < dustLayers.Count; i++)
		{
			List<Point> points = this.grid.GetVaildDustManPoints();
			
			if(points.Count > 0)
			{
				isDustAction = true;
				Point chosenDustPointOnList = points[UnityEngine.Random.Range(0, points.Count)];
				LayerHandler dustLayer = grid.Layers[chosenDustPointOnList.x, chosenDustPointOnList.y];
				
				this.StartCoroutine(CoChangeDustAnimation(dustLayers[i], dustLayer));
			}
		}
		
		if(isDustAction)
		{
			returnTime(0.84f);
			yield return new WaitForSeconds(0.84f);
		}
		else
		{
			returnTime(0f);
		}
	}
	
	IEnumerator CoChangeDustAnimation(LayerHandler dust, LayerHandler normalLayer)
	{
		// The source becomes NONE at once, but the target is set to DUST and redrawn only after the
		// 0.833 s animation.
		dust.info.layerType = (int)LayerType.NONE;
		dust.SetData(dust.info, dust.sinkerDirection);
		
		normalLayer.info.layerType = (int)LayerType.DUST;
		
		
		BlockAnimation.DustChange(dust.transform.position + Vector3.back * 5, normalLayer.transform.position + Vector3.back * 5);
		yield return new WaitForSeconds(0.833f);
		
		normalLayer.SetData(normalLayer.info, normalLayer.sinkerDirection);
		
	}

	/// <summary>
	/// The grid flips mirrors and returns the ones that changed. Any change gives a 0.333 s wait,
	/// and the effect plays as mirror when the new state is not MIRRORON.
	/// </summary>
	IEnumerator CoChangeMirror(System.Action<float> returnTime)
	{
		List<BlockHandler> mirrors = grid.ChangeMirror();
		if(mirrors.Count > 0)
		{
			BMSoundHelper.Play("trap");
			returnTime(0.333f);
		}
		else
		{
			returnTime(0f);
		}
		
		for(int i = 0; i < mirrors.Count; i++)
		{
			bool isMirror = (mirrors[i].info.detailType == (int)BlockBlocker.MIRRORON ? false : true);
			
			BlockAnimation.MirrorChange(mirrors[i].gameObject.transform.position + Vector3.back * 5, mirrors[i].gameObject, isMirror);
		}

		yield break;
	}
	/// <summary>
	/// Each mandrake the grid returns is set to life 1 and redrawn. There is no delay to report.
	/// </summary>
	IEnumerator CoChangeMandrake(System.Action<float> returnTime)
	{
		List<BlockHandler> mandrakes = grid.GetNotChangeMandrake();
		for(int i=0; i<mandrakes.Count; ++i)
		{
			mandrakes[i].info.blockLife = 1;
			grid.CreateBlock(mandrakes[i].parent, mandrakes[i].point, mandrakes[i].info, mandrakes[i].rate, null, false, false);
		}
		returnTime(0f);
		yield break;
	}

	/// <summary>
	/// Same as the mandrake turn: each returned crystal goes back to life 1.
	/// </summary>
	IEnumerator CoChangeCrystal(System.Action<float> returnTime)
	{
		List<BlockHandler> crystal = grid.GetNotChangeCrystal();
		for(int i=0; i<crystal.Count; ++i)
		{
			crystal[i].info.blockLife = 1;
			grid.CreateBlock(crystal[i].parent, crystal[i].point, crystal[i].info, crystal[i].rate, null, false, false);
		}
		returnTime(0f);
		yield break;
	}


	/// <summary>
	/// Spreads ice to one random neighbour cell, unless an ice block broke this turn. After a 0.4 s
	/// effect, the cell gets a new ICE block or is turned into one, and every BLOCK mission is told
	/// ice was added.
	/// </summary>
	IEnumerator CoSetIce(System.Action<float> returnTime)
	{
		if(this.iceCount > 0)
		{
			returnTime(0f);
			yield break;
		}

		List<Point> iceNeighbors = this.grid.GetIceNeighbor();
		if(iceNeighbors.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, iceNeighbors.Count);
			BMSoundHelper.Play("ice");
			Point icePoint = iceNeighbors[index];
			BlockAnimation.IceCreate(this.grid.Layers[icePoint.x, icePoint.y].transform.position + Vector3.back * 5);

			returnTime(0.4f);
			yield return new WaitForSeconds(0.4f);

			if(this.grid.Blocks[icePoint.x, icePoint.y] == null)
			{
				Data.BlockInfo info = new Data.BlockInfo();
				info.blockType = (int)BlockType.BLOCKER;
				info.blockColor = (int)BlockColor.RANDOM;
				info.detailType = (int)BlockBlocker.ICE;
				info.blockLife = 0;

				this.grid.CreateBlock(this.gameObject, icePoint, info, this.currentRate, null, false, false);
			}
			else
			{
				this.grid.Blocks[icePoint.x, icePoint.y].info.blockType = (int)BlockType.BLOCKER;
				this.grid.Blocks[icePoint.x, icePoint.y].info.blockColor = (int)BlockColor.RANDOM;
				this.grid.Blocks[icePoint.x, icePoint.y].info.detailType = (int)BlockBlocker.ICE;
				this.grid.Blocks[icePoint.x, icePoint.y].info.blockLife = 0;

				this.grid.CreateBlock(this.gameObject, this.grid.Blocks[icePoint.x, icePoint.y].point, this.grid.Blocks[icePoint.x, icePoint.y].info, this.currentRate, null, false, false);
			}

			for(int i = 0; i < this.currentLevel.missionInfo.Length; i++)
			{
				if(this.missions[i].missionInfo.missionType == (int)MissionType.BLOCK)
				{
					this.missions[i].IncreaseIceMission();
				}
			}
		}
		else
		{
			returnTime(0f);
			yield break;
		}

		// Reporting 0 here does not shorten CoTouch's wait, because CoTouch keeps the largest
		// value reported.
		returnTime(0f);
	}

	/// <summary>
	/// With no chameleons it returns without reporting. Otherwise chameleons dim to grey over 0.2
	/// s, are redrawn, then fade back, for the 0.4 s reported.
	/// </summary>
	IEnumerator CoChameleon(System.Action<float> returnTime)
	{
		List<BlockHandler> chameleons = this.grid.GetChameleon();
		if(chameleons.Count <= 0)
			yield break;

		returnTime(0.4f);
		
		for (int i = 0; i < chameleons.Count; i++) {
			BlockAnimation.BroochCrash (chameleons [i].gameObject.transform.position + Vector3.back * 5, false);
			HOTween.To (chameleons [i].sprite, 0.2f, new TweenParms ().Prop ("color", new Color (0.5f, 0.5f, 0.5f, 1f)));
		}
		yield return new WaitForSeconds(0.2f);
		BMSoundHelper.Play("chameleon");
		for(int i = 0; i < chameleons.Count; i++)
		{
			grid.CreateBlock(this.gameObject, chameleons[i].point, chameleons[i].info, this.currentRate, null, false, false);
		}

		for (int i = 0; i < chameleons.Count; i++) {
			HOTween.To (chameleons [i].sprite, 0.2f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 1f)));
		}

		yield return new WaitForSeconds(0.2f);

	}
	
	/// <summary>
	/// Same timing as the chameleon turn. Each pot's block colour is set from GetColorPotColor
	/// before it is redrawn.
	/// </summary>
	IEnumerator CoColorPot(System.Action<float> returnTime)
	{
		List<BlockHandler> colorPots = this.grid.GetColorPot();
		if(colorPots.Count <= 0)
			yield break;
		
		returnTime(0.4f);
		
		for (int i = 0; i < colorPots.Count; i++) {
			BlockAnimation.BroochCrash (colorPots [i].gameObject.transform.position + Vector3.back * 5, false);
			HOTween.To (colorPots [i].sprite, 0.2f, new TweenParms ().Prop ("color", new Color (0.5f, 0.5f, 0.5f, 1f)));
		}
		yield return new WaitForSeconds(0.2f);
		BMSoundHelper.Play("chameleon");
		for(int i = 0; i < colorPots.Count; i++)
		{
			int colorvalue = colorPots[i].GetColorPotColor();
			colorPots[i].info.blockColor = colorvalue;
			grid.CreateBlock(this.gameObject, colorPots[i].point, colorPots[i].info, this.currentRate, null, false, false);
		}
		
		for (int i = 0; i < colorPots.Count; i++) {
			HOTween.To (colorPots [i].sprite, 0.2f, new TweenParms ().Prop ("color", new Color (1, 1, 1, 1f)));
		}
		
		yield return new WaitForSeconds(0.2f);
		
	}


	/// <summary>
	/// Regenerates blocks until a valid move exists. After a turn, the first attempt shows the
	/// banner and runs 15 visual shuffles 0.1 s apart; later attempts reshuffle silently (at the
	/// start, only the cells the level data leaves random). Nothing is done on a game-over map.
	/// </summary>
	IEnumerator CoChangeBlock(bool isStart)
	{
		if(this.grid.IsGameOverMap())
			yield break;
		
		bool isFirst = true;
		// Runs until the grid finds a move. After a turn, the first attempt shows the banner and
		// runs 15 visible resets over 1.5 s. Later attempts reset with no yield, within the same
		// frame.
		while(!this.grid.CheckVaild())
		{
			if(isFirst && !isStart)
			{
				this.StartCoroutine(this.CoShufflingMessage());
				for(int i = 0; i < 15; i++) 
				{
					this.grid.ResetBlock(null);
					yield return new WaitForSeconds(0.1f);
				}
				isFirst = false;
			}
			else
			{
				this.grid.ResetBlock(isStart ? this.currentLevel.blockInfo : null);	
			}
		}
	}
    
	/// <summary>
	/// Clear banner timeline: 0.2 s, grow over 1 s, hold 0.2 s, squash 0.1 s, collapse 0.2 s, about
	/// 1.7 s in all.
	/// </summary>
	IEnumerator CoJewelBlast()
	{
		yield return new WaitForSeconds(0.2f);
		BMSoundHelper.Play("bonustime");
		this.jewelBlast.SetActive(true);
		this.jewelBlast.transform.localScale = new Vector3(0, 1, 1);
		HOTween.To(this.jewelBlast.transform, 1, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutElastic, 1f));
		this.blastParticle.Play();
		yield return new WaitForSeconds(1 + 0.2f);
		HOTween.To(this.jewelBlast.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.4f, 1.3f, 1)));
		yield return new WaitForSeconds(0.1f);
		HOTween.To(this.jewelBlast.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0, 1)));
		yield return new WaitForSeconds(0.2f);
		this.jewelBlast.SetActive(false);
	}

	/// <summary>
	/// Same scale pattern as the clear banner without the first delay, about 1.5 s, with its own
	/// sound.
	/// </summary>
	IEnumerator CoShufflingMessage()
	{
		BMSoundHelper.Play("shuffler");
		this.shuffling.gameObject.SetActive(true);
		this.shuffling.gameObject.transform.localScale = new Vector3(0, 1, 1);
		HOTween.To(this.shuffling.gameObject.transform, 1, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutElastic, 1f));
		yield return new WaitForSeconds(1 + 0.2f);
		HOTween.To(this.shuffling.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.4f, 1.3f, 1)));
		yield return new WaitForSeconds(0.1f);
		HOTween.To(this.shuffling.gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0, 1)));
		yield return new WaitForSeconds(0.2f);
		this.shuffling.gameObject.SetActive(false);
	}

	/// <summary>
	/// Bonus stage after a clear. Each remaining move turns one plain block into a line piece,
	/// every item on the board then fires with the coin chance on, and the board refills without
	/// cascade data. It repeats while moves remain, then waits for every coin to land.
	/// </summary>
	IEnumerator CoClearAnimation()
	{
		if(!this.currentLevel.record.isClear)
		{
			this.walletRoot.gameObject.SetActive(true);
			mojo.Play("appear");
		}
		this.walletCount.text = "0";
		this.gainCoinCount = 0;
		this.prevGainCoinCount = 0;
		float walletMoveTime = 0.5f;
		do
		{
			int changeItemCount = 0;
			bool isRemainItem = false;
			List<BlockHandler> checkVaildBlocks = new List<BlockHandler>();
			for(int x = 0; x < Coordinate.width; x++)
			{
				for(int y = 0; y < Coordinate.height; y++)
				{
					if(this.grid.Layers[x, y] == null || this.grid.Layers[x, y].info.layerType == (int)LayerType.EMPTY)
						continue;
					
					if(this.grid.Blocks[x, y] != null && this.grid.Blocks[x, y].info.blockType == (int)BlockType.NORMAL)
					{
						checkVaildBlocks.Add(this.grid.Blocks[x, y]);
					}
					else if(this.grid.Blocks[x, y] != null && this.grid.Blocks[x, y].info.blockType == (int)BlockType.ITEM)
					{
						isRemainItem = true;
					}
				}
			}
			
			// One conversion per move. For example, 3 moves and 10 plain blocks convert 3 of them,
			// with onRemainCount raised for 2, 1 and 0.
			while(this.touchLimit > 0 && checkVaildBlocks.Count > 0)
			{
				changeItemCount++;
				this.touchLimit--;
				if(PuzzleCtrlEventHandler.onRemainCount != null)
				{
					PuzzleCtrlEventHandler.onRemainCount(this.touchLimit);
				}
				
				Debugger.Assert(checkVaildBlocks.Count > 0, "checkVaildBlocks.Count <= 0 : Level - " + this.currentLevel.stage + 1);
				
				int index = UnityEngine.Random.Range(0, checkVaildBlocks.Count);
				checkVaildBlocks[index].info.blockType = (int)BlockType.ITEM;
				checkVaildBlocks[index].info.detailType = UnityEngine.Random.Range(0,2) == 0? (int)BlockItem.COL : (int)BlockItem.ROW;
				BlockAnimation.BonusTime(this.remainCountObj.transform.position, checkVaildBlocks[index].transform.position, 1.5f);
				this.StartCoroutine(this.CoDelayClearChangeBlock(checkVaildBlocks[index]));
				checkVaildBlocks.RemoveAt(index);
				yield return new WaitForSeconds(0.2f);
			}
			
			if(changeItemCount != 0)
			{
				// The last conversion's rebuild starts 0.2 s before this wait, so 0.2 + 1.31 =
				// 1.51 s covers the 1.5 s delay in CoDelayClearChangeBlock.
				yield return new WaitForSeconds(1.31f);
			}
			else 
			{
				yield return new WaitForSeconds(walletMoveTime);
			}
			
			if(isRemainItem || changeItemCount > 0)
			{
				List<BlockHandler> itemBlockList = new List<BlockHandler>();
				// Items are collected from index height-1 down and then fired in random order, 0.2
				// s apart.
				for(int y = Coordinate.height - 1; y >= 0; y--)
				{
					for(int x = 0; x < Coordinate.width; x++)
					{
						if(this.grid.Layers[x, y] == null || this.grid.Layers[x, y].info.layerType == (int)LayerType.EMPTY)
							continue;
						
						if(this.grid.IsExtantBlock(this.grid.Blocks[x, y]) && this.grid.Blocks[x, y].info.blockType == (int)BlockType.ITEM)
						{
							itemBlockList.Add(this.grid.Blocks[x, y]);
						}
					}
				}
				
				int completeCount = 0;
                
				List<int> indexList = new List<int>();
				for(int i = 0; i < itemBlockList.Count; i++) 
				{
					indexList.Add(i);
				}
				
				for(int i = 0; i < itemBlockList.Count; i++) 
				{
					int index = UnityEngine.Random.Range(0, indexList.Count);
					
					this.StartCoroutine(this.CoNormalItemMatch(itemBlockList[indexList[index]], true, new System.Action(()=>{
						completeCount++;
					})));
					
					if(itemBlockList[indexList[index]] != null)
					{
						yield return new WaitForSeconds(0.2f);
					}
					
					indexList.RemoveAt(index);
				}
				
				while(completeCount != itemBlockList.Count)
				{
					yield return new WaitForEndOfFrame();
				}
				
				// The true argument makes new blocks skip the cascade data while the bonus runs.
				yield return this.StartCoroutine(this.CoMoveBlock(true));
			}

			
		} while(this.touchLimit > 0);
		
		// Coins still flying keep the stage open until gainCoinCount matches prevGainCoinCount.
		while(this.prevGainCoinCount != this.gainCoinCount)
		{
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// The 1.5 s delay matches the beam time passed to BonusTime, so the piece appears as its beam
	/// arrives.
	/// </summary>
	IEnumerator CoDelayClearChangeBlock(BlockHandler changeBlock)
	{
		yield return new WaitForSeconds(1.5f);
		BMSoundHelper.Play("createbonus");
		this.grid.CreateBlock(this.gameObject, changeBlock.point, changeBlock.info, this.currentRate, null, false, false);
		changeBlock.BoosterAnimation();
		BlockAnimation.ComposesCrash(changeBlock.transform.position);
	}

	/// <summary>
	/// Forced shuffle with touch locked. The do-while always runs at least one visible round of 15
	/// resets, even when a move already exists, then refreshes state and hints and unlocks.
	/// </summary>
	IEnumerator CoItemChangeBlock()
	{
		this.touchBlocker = true;
		bool isFirst = true;
		do
		{
			if(isFirst)
			{
				this.StartCoroutine(this.CoShufflingMessage());
				for(int i = 0; i < 15; i++) 
				{
					this.grid.ResetBlock(null);
					yield return new WaitForSeconds(0.1f);
				}
				isFirst = false;
			}
			else
			{
				grid.ResetBlock(null);
			}
		}
		while(!this.grid.CheckVaild());

		this.grid.SetBlockState(this.currentLevel.stage);

		this.hintBlocksList.Clear();
		this.hintBlocksList = this.grid.GetHintLists();

		this.touchBlocker = false;
	}

	/// <summary>
	/// Passes the lookup on to the grid.
	/// </summary>
	public List<Point> GetBlockTypePoints(Data.BlockInfo info)
	{
		return this.grid.GetBlockTypePoints(info);
	}
	
	public List<Point> GetLayerTypePoints(Data.LayerInfo info)
	{
		return this.grid.GetLayerTypePoints(info);
	}

	/// <summary>
	/// Returns the widget array itself, not a copy.
	/// </summary>
	public PuzzleMission[] GetMissions()
	{
		return missions;
	}

	/// <summary>
	/// Adds five moves and reports the new total.
	/// </summary>
	public void AddMove()
	{
		this.touchLimit += 5;
		if(PuzzleCtrlEventHandler.onRemainCount != null)
		{
			PuzzleCtrlEventHandler.onRemainCount(this.touchLimit);
		}
	}

	/// <summary>
	/// Every UseItem method follows this toggle. With nothing armed, it arms its own power-up and
	/// returns true. With anything armed, even a different one, it disarms and returns false, so
	/// switching from drill to column takes two calls.
	/// </summary>
	public bool UseItemDrill()
	{
		if(this.useItem == UseItem.NONE)
		{
			this.useItem = UseItem.DRILL;
			return true;
		}
		else
		{
			this.useItem = UseItem.NONE;
			return false;
		}
	}
	
	public bool UseItemCol()
	{
		if(this.useItem == UseItem.NONE)
		{
			this.useItem = UseItem.COL;
			return true;
		}
		else
		{
			this.useItem = UseItem.NONE;
			return false;
		}
	}
	
	public bool UseItemRow()
	{
		if(this.useItem == UseItem.NONE)
		{
			this.useItem = UseItem.ROW;
			return true;
		}
		else
		{
			this.useItem = UseItem.NONE;
			return false;
		}
	}
	
	public bool UseItemPop()
	{
		if(this.useItem == UseItem.NONE)
		{
			this.useItem = UseItem.POP;
			return true;
		}
		else
		{
			this.useItem = UseItem.NONE;
			return false;
		}
	}

	public bool UseItemBrush()
	{
		if(this.useItem == UseItem.NONE)
		{
			this.useItem = UseItem.BRUSH;
			return true;
		}
		else
		{
			this.useItem = UseItem.NONE;
			return false;
		}
	}

	/// <summary>
	/// Toggles auto-play. Turning it on speeds time up to timeScale (20 by default) and starts the
	/// first tap, and turning it off restores normal speed.
	/// </summary>
	public void AutoPlay(float timeScale = 20f)
	{
		this.isAuto = !this.isAuto;
		if(this.isAuto) 
		{
			Time.timeScale = timeScale;
			this.AutoTouch();
		}
		else {
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Picks the auto-play tap. Each live NORMAL or ITEM block is scored by the mission blocks,
	/// mission layers and sinkers its match or blast would hit. Merged item types start at 95 to
	/// 100, so they win over plain matches. Cells are scanned from index height-1 down, and the
	/// strict &gt; keeps the first cell found on a tie.
	/// </summary>
	void AutoTouch()
	{
		List<BlockHandler> decoBlocks = new List<BlockHandler>();
		List<BlockHandler> normalBlocks = new List<BlockHandler>();
		List<BlockHandler> blindMatchBlocks = new List<BlockHandler>();
		
		BlockHandler result = null;
		int resultCount = 0;
		for(int y = Coordinate.height - 1; y >= 0; y--)
		{
			for(int x = 0; x < Coordinate.width; x++)
			{
				if(this.grid.Layers[x, y] == null || this.grid.Layers[x, y].info.layerType == (int)LayerType.EMPTY)
					continue;
				
				if(!this.grid.IsExtantBlock(this.grid.Blocks[x, y]))
					continue;
				
				if(this.grid.Blocks[x, y].info.blockType != (int)BlockType.ITEM && this.grid.Blocks[x, y].info.blockType != (int)BlockType.NORMAL)
					continue;
				
				if(this.grid.IsExtantBlock(this.grid.Blocks[x, y]) && this.grid.Blocks[x, y].info.blockType == (int)BlockType.ITEM)
				{
					decoBlocks.Add(this.grid.Blocks[x, y]);
				}
				
				int tempCount = 0;
				if(this.grid.IsVaildNormalTouchBlock(this.grid.Blocks[x, y].info) && this.grid.IsVaildTouchLayer(this.grid.Blocks[x, y].point, this.useItem))
				{
					List<BlockHandler> matchBlocks = this.grid.GetNormalMatchBlock(this.grid.Blocks[x, y]);

					if(matchBlocks.Count >= 5)
					{
						normalBlocks.Add(this.grid.Blocks[x, y]);
					}
					else if(matchBlocks.Count >= 2)
					{
						blindMatchBlocks.Add(this.grid.Blocks[x, y]);
					}

					if(matchBlocks.Count < 2)
					{
						continue;
					}

					// For example, a group of three where two blocks count for missions and one
					// has a sinker above it scores 3, before the side blocks add theirs.
					for(int i = 0; i < matchBlocks.Count; i++)
					{
						if(this.IsMissionBlock(matchBlocks[i].info))
						{
							tempCount++;
						}
						
						if(this.IsMissionBlock(this.grid.Layers[matchBlocks[i].point.x, matchBlocks[i].point.y].info))
						{
							tempCount++;
						}

						List<BlockHandler> blocks = new List<BlockHandler>();
						blocks.Add(matchBlocks[i]);
						if(this.grid.IsUpSinker(blocks))
						{
							tempCount++;
						}
					}
					List<BlockHandler> sideMatchBlocks = this.grid.GetMatchSide(matchBlocks);
					
					for(int i = 0; i < sideMatchBlocks.Count; i++)
					{
						if(this.IsMissionBlock(sideMatchBlocks[i].info))
						{
							tempCount++;
						}
						
						if(this.IsMissionBlock(this.grid.Layers[sideMatchBlocks[i].point.x, sideMatchBlocks[i].point.y].info))
						{
							tempCount++;
						}
						
						List<BlockHandler> blocks = new List<BlockHandler>();
						blocks.Add(sideMatchBlocks[i]);
						if(this.grid.IsUpSinker(blocks))
						{
							tempCount++;
						}
					}
				}
				else if(this.grid.Blocks[x, y].info.blockType == (int)BlockType.ITEM && this.grid.IsVaildTouchLayer(this.grid.Blocks[x, y].point, this.useItem))
				{
					
					BlockItem itemType = this.grid.GetItemComposeType(this.grid.Blocks[x, y], true);
					if(itemType == BlockItem.BIGPOP)
					{
						tempCount = 100;
					}
					if(itemType == BlockItem.EXTENDCOLROW)
					{
						tempCount = 99;
					}
					if(itemType == BlockItem.EXTENDBOMB)
					{
						tempCount = 98;
					}
					if(itemType == BlockItem.BIGBOMB)
					{
						tempCount = 97;
					}
					if(itemType == BlockItem.BIGCOLROW)
					{
						tempCount = 96;
					}
					if(itemType == BlockItem.COLROW)
					{
						tempCount = 95;
					}

					List<BlockHandler> matchBlocks = this.grid.GetItemMatchBlock(this.grid.Blocks[x, y]);
					for(int i = 0; i < matchBlocks.Count; i++)
					{
						if(this.IsMissionBlock(matchBlocks[i].info))
						{
							tempCount++;
						}
						
						if(this.IsMissionBlock(this.grid.Layers[matchBlocks[i].point.x, matchBlocks[i].point.y].info))
						{
							tempCount++;
						}

						List<BlockHandler> blocks = new List<BlockHandler>();
						blocks.Add(matchBlocks[i]);
						if(this.grid.IsUpSinker(blocks))
						{
							tempCount++;
						}
					}
				}
				
				if(tempCount > resultCount)
				{
					result = this.grid.Blocks[x, y];
					resultCount = tempCount;
				}
			}
		}
		
		// Fallbacks in order: a random group of five or more, then a random item, then a random
		// group of two or more.
		if(result != null)
		{
			this.TouchBlock(result);
		}
		else if(normalBlocks.Count > 0)
		{
			this.TouchBlock(normalBlocks[UnityEngine.Random.Range(0, normalBlocks.Count)]);
		}
		else if(decoBlocks.Count > 0)
		{
			this.TouchBlock(decoBlocks[UnityEngine.Random.Range(0, decoBlocks.Count)]);
		}
		else
		{
			this.TouchBlock(blindMatchBlocks[UnityEngine.Random.Range(0, blindMatchBlocks.Count)]);
		}
	}

	/// <summary>
	/// When the Complete event reports the third loop and the state's string form equals the clear
	/// animation name, the skeleton goes back to looping idle.
	/// </summary>
	void OnCompleteLillyAnimator(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if( state.ToString().Equals("ani_lilly_clear") && loopCount == 3 )
		{
			lillyAnimator.loop = true;
			lillyAnimator.AnimationName = "ani_lilly_idle";
		}
	}

	/// <summary>
	/// Gives the interface this component's own transform.
	/// </summary>
	Transform PuzzleCtrlInterface.transform 
	{
		get 
		{
			return this.transform;
		}
	}
}
