/*
 * Drives one puzzle-board block: it holds the block's cell, its data and its color weights, builds
 * the child visuals that match that data, and animates falling, landing, hints and shakes. SetData
 * stores the inputs and calls DoDataExchange, which adds, updates or removes each overlay so that
 * only the ones matching the current type and detail remain, and hides the base sprite when an
 * overlay draws the block. A move starts with CoStartMove or CsetStartRemain, which set moveType.
 * Update then moves the block each frame until it reaches movePoint, clears moveType and plays the
 * landing bounce, which ends the coroutine's wait. Touches go to the parent object through
 * SendMessage, and Destroy returns the pooled mirror before the block goes away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class BlockHandler : MonoBehaviour, IWidget, IHandlerBase
{
	public tk2dUIItem uiitem;
	/// <summary>
	/// Cell the block belongs to; SetData sets it and movePoint to the same value.
	/// </summary>
	public Point point;
	/// <summary>
	/// Target cell for a fall; Update compares the block's local y with this cell's world position
	/// to decide when it has landed.
	/// </summary>
	public Point movePoint;
	public Data.BlockInfo info;
	/// <summary>
	/// Color weights: entry i is the weight of color i + 1, so a weight array of length 4 covers
	/// colors 1 to 4.
	/// </summary>
	public int[] rate;

	[HideInInspector]
	public GameObject parent;
	public tk2dSprite sprite;
	public BoxCollider boxCollider;
	public MeshRenderer meshRenderer;

	[HideInInspector]
	public MirrorPoolHandler mirrorSpine;
	
	public BlockStatusChange statusChange;
	public BlockStatus status;
	public BlockAction action;
	public BlockBombStatus bombStatus;
	public MandrakeStatus mandrakeStatus;
	public CrystalStatus crystalStatus;
	public ButterflyStatus butterflyStatus;

	private bool isEdit;
	private BroochHandler brooch;
	private ChameleonHandler chameleon;
	public SilvercupHandler silvercup;
	public ColorSilvercupHandler colorsilvercup;
	public ColorPotion2Handler colorpotion2;
	private HoneyHandler honey;
	private FireRocketIdleHandler fireRocketIdle;
	private BombIdleHandler bombIdle;
	private GoldenRoseHandler goldenRose;
	private MandrakeHandler mandrake;
	private HatHandler hat;
	[HideInInspector]
	public LadybugIdleHandler ladybug;
	[HideInInspector]
	public TeapotHandler teapot;
	[HideInInspector]
	public BubblePotionHandler bubblePotion;
	[HideInInspector]
	public ButterflyChestHandler butterflyChest;

	private SpecialGlowHandler specialGlow;

	/// <summary>
	/// Fall clock in seconds since the move began; each frame's drop grows with it, and landing
	/// resets it to 0.
	/// </summary>
	private float time;
	private float sincetime;
	/// <summary>
	/// Height of the landing bounce, set by the move coroutines from the distance left to fall.
	/// </summary>
	private float bounceOffset;

	public MoveDirectionType moveType;
	/// <summary>
	/// Fall acceleration per frame; SetData replaces this starting value with -1.
	/// </summary>
	private float g = -1.5f;
	/// <summary>
	/// Local scale for most overlays; the color-block bounce also settles back to this scale.
	/// </summary>
	private float blockSize = 0.85f;

	/// <summary>
	/// Plays a short upward hop of offsetY and returns; COLOR blocks also get a squash that settles
	/// at 0.85 scale.
	/// </summary>
	void BlockBounce(float offsetY, float period = 0.2f) { 
		// Completing both tweens first snaps any running hop or squash to its end, so initPos
		// below is the resting position and not a point partway through a tween.
		HOTween.Complete(transform);
		HOTween.Complete(sprite);

		Vector3 initPos = transform.position;
		Vector3 upPos = initPos;
		upPos.y += offsetY;
		
		TweenParms parms = new TweenParms()
		.Prop("position", new PlugVector3Path(new Vector3[] {initPos, upPos, initPos, initPos, initPos}, false, PathType.Linear));

		HOTween.To(transform, period, parms);

		if(info.blockType == (int)kBlockType.COLOR) { 
			Vector3 initScale = sprite.scale;
			Vector3 targetScale = new Vector3(0.85f, 0.85f, 1f);
			Vector3 overScale = new Vector3(0.86f, 0.84f, 1f);
			TweenParms scaleParms = new TweenParms()
			.Prop("scale", new PlugVector3Path(new Vector3[] {overScale, new Vector3(0.845f, 0.855f, 1f), targetScale}, false, PathType.Linear));

			HOTween.To(sprite, 0.4f, scaleParms);
		}
	}

	/// <summary>
	/// Runs the fall while moveType is not NONE.
	/// </summary>
	void Update () 
	{
		if(moveType == MoveDirectionType.NONE) { 
			return;
		}

		time += Time.deltaTime;
		Vector3 superDrop = info.blockType == (int)kBlockType.BOMB ? Vector3.back * 3f : Vector3.zero;	// 블록이 떨어질 때 전의 블록에 가려지지 않도록
		Vector3 change = gameObject.transform.localPosition;
		// The step grows with the accumulated time, so the block speeds up. With g = -1 and time =
		// 0.05, it moves down 0.05 * Coordinate.sizeY this frame.
		change.y += g * time * Coordinate.sizeY;
		// Lower rows get a slightly smaller z, which keeps the depth order between stacked falling
		// blocks.
		change.z = -0.5f - movePoint.y * 0.0001f + superDrop.z;
		gameObject.transform.localPosition = change;

		// Only DOWN has a landing test; other non-NONE values keep the block moving.
		if(moveType == MoveDirectionType.DOWN) {
			// The block has landed once it drops below its target cell. It is then snapped to that
			// cell instead of stopping wherever this frame's step left it.
			if(Coordinate.PuzzleToWorld(new Point(movePoint.x, movePoint.y)).y > gameObject.transform.localPosition.y) { 
				// The small back offsets, scaled by the row, repeat the row-based depth order for
				// the resting block.
				Vector3 landPosition = Coordinate.PuzzleToWorld(new Point(movePoint.x, movePoint.y)) + Vector3.back * 0.005f + Vector3.back * movePoint.y * 0.0002f;
				gameObject.transform.localPosition = landPosition + superDrop;

				time = 0f;
				// Setting NONE stops further updates and lets the coroutine that is waiting on
				// this block finish.
				moveType = MoveDirectionType.NONE;

				BlockBounce(bounceOffset, 0.8f);

				BMSoundHelper.Play("stack");
			}
		}
	}
	/// <summary>
	/// Snaps every running position and scale tween on the block to its final value.
	/// </summary>
	public void AnimationComplete() { 
		HOTween.Complete(transform);
		HOTween.Complete(sprite);
	}
	/// <summary>
	/// Starts or joins a fall and yields until Update lands the block, then calls OnComplete.
	/// Unlike CoStartMove, it starts the fall clock at 0.05, so the first frame already moves at
	/// speed.
	/// </summary>
	public IEnumerator CsetStartRemain(MoveDirectionType _moveType, System.Action OnComplete = null) 
	{
		HOTween.Complete(this.transform);
		HOTween.Complete(sprite);

		// The bounce is 2% of the distance to the target. A block 3 units above its cell bounces
		// 0.06.
		bounceOffset = Mathf.Abs(gameObject.transform.localPosition.y - Coordinate.PuzzleToWorld(new Point(movePoint.x, movePoint.y)).y) * 0.02f;
		// If the block is already falling DOWN, the fall keeps its clock and the coroutine only
		// waits for it to land.
		if(moveType != MoveDirectionType.DOWN) { 
			sincetime = Time.realtimeSinceStartup;
			time = 0.05f;
			moveType = _moveType;
			
			if(info.blockType == (int)kBlockType.COLOR) { 
				// Color blocks squash slightly while falling. The landing bounce later restores
				// the 0.85 scale.
				HOTween.To(sprite, 0.1f, new TweenParms()
				           .Prop("scale", new Vector3(0.84f, 0.86f, 1f)));     
			}
		}

		// Checked once per frame at the end of the frame. If moveType never returns to NONE, this
		// coroutine never finishes and OnComplete is never called.
		while(moveType != MoveDirectionType.NONE) { 
			yield return new WaitForEndOfFrame();
		}
		
		if(OnComplete != null) { 
			OnComplete();
		}
	}
	/// <summary>
	/// Same as CsetStartRemain, except the fall begins from rest with the clock at 0 and a slightly
	/// stronger squash.
	/// </summary>
	public IEnumerator CoStartMove(MoveDirectionType _moveType, System.Action OnComplete = null) 
	{
		HOTween.Complete(this.transform);
		HOTween.Complete(sprite);

		bounceOffset = Mathf.Abs(gameObject.transform.localPosition.y - Coordinate.PuzzleToWorld(new Point(movePoint.x, movePoint.y)).y) * 0.02f;
		if(moveType != MoveDirectionType.DOWN) { 
			sincetime = Time.realtimeSinceStartup;
			time = 0f;
            moveType = _moveType;

			if(info.blockType == (int)kBlockType.COLOR) { 
				HOTween.To(sprite, 0.1f, new TweenParms()
				           .Prop("scale", new Vector3(0.83f, 0.87f, 1f)));     
			}
		}

		while(moveType != MoveDirectionType.NONE) { 
			yield return new WaitForEndOfFrame();
		}

		if(OnComplete != null) { 
			OnComplete();
		}
	}
	/// <summary>
	/// Stores the block's inputs and builds its visuals. The rate array is kept by reference, so
	/// later color rolls use whatever it holds at that time.
	/// </summary>
	public void SetData(GameObject _parent, Point _point, Data.BlockInfo _info, int[] _rate, bool _isEdit = false) 
	{
		parent = _parent;
		point = _point;
		movePoint = point;
		info = _info;
		isEdit = _isEdit;
		rate = _rate;
		g = -1f;

		DoDataExchange();
        

	}
	/// <summary>
	/// Brings the child visuals and the base sprite in line with info. It can be called again after
	/// info changes: each overlay is created if missing, refreshed if present, or destroyed if the
	/// type no longer matches.
	/// </summary>
	public void DoDataExchange() 
	{
		// Depth offset for overlays; edit mode raises it to 0.5 and turns off the collider so the
		// block takes no touches.
		float z = 0.1f;
		if(isEdit) { 
			boxCollider.enabled = false;
			z = 0.5f;
		}

		InitState();
        
		// These types need a color. A random one is rolled only outside edit mode and only when
		// none is set, before any overlay below reads info.blockColor.
		if(info.blockType == (int)kBlockType.COLOR || info.blockType == (int)kBlockType.DOUBLEBLOCK || (info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.CHAMELEON)
            || (info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.COLORPOTION) || (info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BUTTERFLYCHEST) || (info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.COLORBOX)) { 
			if(isEdit == false && info.blockColor == (int)BlockColor.NONE) {
				SetRandomColor();
			}
		}
		if(info.blockType == (int)kBlockType.BOMB) { 
			if(info.detailType == (int)kBombBlockType.BLUE || info.detailType == (int)kBombBlockType.RED) {
				if(fireRocketIdle == null) { 
					FireRocketIdleHandler fire = Widget.Create<FireRocketIdleHandler>();
					fire.transform.parent = transform;
					fire.transform.localPosition = Vector3.zero + Vector3.back * z;
					fire.name = "fireRocket";
					fire.transform.localScale = Vector3.one * blockSize;
					fireRocketIdle = fire;

					// BLUE keeps the rocket at 0 degrees and RED turns it 90 degrees.
					if(info.detailType == (int)kBombBlockType.BLUE) { 
						fireRocketIdle.transform.eulerAngles = new Vector3(0f, 0f, 0f);
					} else { 
						fireRocketIdle.transform.eulerAngles = new Vector3(0f, 0f, 90f);
					}
					fireRocketIdle.SetData();
				} else { 
					if(info.detailType == (int)kBombBlockType.BLUE) { 
						fireRocketIdle.transform.eulerAngles = new Vector3(0f, 0f, 0f);
					} else { 
						fireRocketIdle.transform.eulerAngles = new Vector3(0f, 0f, 90f);
					}
					fireRocketIdle.SetData();
				}
			} else { 
				if(fireRocketIdle != null) { 
					Destroy(fireRocketIdle.gameObject);
					fireRocketIdle = null;
				}
			}
			
		} else { 
			if(fireRocketIdle != null) { 
				Destroy(fireRocketIdle.gameObject);
				fireRocketIdle = null;
			}
		}

		if(info.blockType == (int)kBlockType.BOMB && info.detailType == (int)kBombBlockType.BOMB)
  		{
			if(bombIdle == null) { 
				BombIdleHandler fire = Widget.Create<BombIdleHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "bomb";
				fire.transform.localScale = Vector3.one * blockSize;
				bombIdle = fire;
				bombIdle.SetData();
			}
			else
			{
				bombIdle.SetData();
			}
		} else if(bombIdle != null) {
			Destroy(bombIdle.gameObject);
			bombIdle = null;
		}

		// A golden rose is reused only when blockLife is 0. Any other life destroys it and builds
		// a new one with that life.
		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.GOLDENROSE) { 
			if(goldenRose == null) { 
				GoldenRoseHandler fire = Widget.Create<GoldenRoseHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "goldenRos";
				fire.transform.localScale = Vector3.one * blockSize;
				goldenRose = fire;
				goldenRose.SetData(info.blockLife);
			} else { 
				if(info.blockLife == 0) { 
					goldenRose.SetData(info.blockLife);
				} else { 
					Destroy(goldenRose.gameObject);
					goldenRose = null;
					GoldenRoseHandler fire = Widget.Create<GoldenRoseHandler>();
					fire.transform.parent = transform;
					fire.transform.localPosition = Vector3.zero + Vector3.back * z;
					fire.name = "goldenRos";
					fire.transform.localScale = Vector3.one * blockSize;
					goldenRose = fire;
					goldenRose.SetData(info.blockLife);
				}
			}
			
		} else { 
			if(goldenRose != null) { 
				Destroy(goldenRose.gameObject);
				goldenRose = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.TEAPOT) { 
			if(teapot == null) { 
				TeapotHandler fire = Widget.Create<TeapotHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "teapot";
				fire.transform.localScale = Vector3.one * blockSize;
				teapot = fire;
				teapot.SetData();
			} else { 
				teapot.SetData();
			}
		} else { 
			if(teapot != null) { 
				Destroy(teapot.gameObject);
				teapot = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MANDRAKE) { 
			if(mandrake == null) { 
				MandrakeHandler fire = Widget.Create<MandrakeHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "mandrake";
				fire.transform.localScale = Vector3.one * blockSize;
				mandrake = fire;
				// The second argument is true only on the call that creates the mandrake and false
				// on later refreshes; the hat below does the same.
				mandrake.SetData(info.blockLife, true);
			} else { 
				mandrake.SetData(info.blockLife, false);
			}
		} else { 
			if(mandrake != null) { 
				Destroy(mandrake.gameObject);
				mandrake = null;
			}
		}

		if(info.blockType == (int)kBlockType.DOUBLEBLOCK) { 
			if(ladybug == null) { 
				LadybugIdleHandler fire = Widget.Create<LadybugIdleHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "cascade";
				fire.transform.localScale = Vector3.one * blockSize;
				ladybug = fire;
				// The ladybug gets info.blockColor, which the roll above has already filled in for
				// unset colors.
				ladybug.SetData(info.blockColor);
			} else { 
				ladybug.SetData(info.blockColor);
			}
		} else { 
			if(ladybug != null) { 
				Destroy(ladybug.gameObject);
				ladybug = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.HAT) { 
			if(hat == null) { 
				HatHandler fire = Widget.Create<HatHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "hat";
				fire.transform.localScale = Vector3.one * blockSize;
				hat = fire;
				hat.SetData(info.blockLife, true);
			} else { 
				hat.SetData(info.blockLife, false);
			}
		} else { 
			if(hat != null) { 
				Destroy(hat.gameObject);
				hat = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BROOCH) { 
			if(brooch == null) { 
				BroochHandler fire = Widget.Create<BroochHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "brooch";
				fire.transform.localScale = Vector3.one * 1f;
				brooch = fire;
				brooch.SetData(info.blockLife);
			} else { 
				brooch.SetData(info.blockLife);
			}
		} else { 
			if(brooch != null) { 
				Destroy(brooch.gameObject);
				brooch = null;
			}
		}

		// When the chameleon is first created, its color comes from the roll above. On later
		// calls, outside edit mode, it rerolls a color other than its current one.
		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.CHAMELEON) { 
			if(chameleon == null) { 
				ChameleonHandler fire = Widget.Create<ChameleonHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "chameleon";
				fire.transform.localScale = Vector3.one * 1f;
				chameleon = fire;
			} else { 
				if(isEdit == false) { 
					SetRandomColor(true);
				}
			}
		} else { 
			if(chameleon != null) { 
				Destroy(chameleon.gameObject);
				chameleon = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.SILVERCUP) { 
			if(silvercup == null) { 
				SilvercupHandler fire = Widget.Create<SilvercupHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "silvercup";
				fire.transform.localScale = Vector3.one * 1f;
				silvercup = fire;
				silvercup.SetData(info.blockLife);
			} else { 
				silvercup.SetData(info.blockLife); 
			}
		} else { 
			if(silvercup != null) { 
				Destroy(silvercup.gameObject);
				silvercup = null;
			}
		}


		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.COLORSILVERCUP) { 
			if(colorsilvercup == null) { 
				ColorSilvercupHandler fire = Widget.Create<ColorSilvercupHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "colorsilvercup";
				fire.transform.localScale = Vector3.one * 1f;
				colorsilvercup = fire;
				colorsilvercup.SetData(info.blockLife, info.blockColor);
			} else { 
				colorsilvercup.SetData(info.blockLife, info.blockColor); 
			}
		} else { 
			if(colorsilvercup != null) { 
				Destroy(colorsilvercup.gameObject);
				colorsilvercup = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.COLORPOTION2) { 
			if(colorpotion2 == null) { 
				ColorPotion2Handler fire = Widget.Create<ColorPotion2Handler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "colorpotion2";
				fire.transform.localScale = Vector3.one * 1f;
				colorpotion2 = fire;
				colorpotion2.SetData(info.blockLife);
			} else { 
				colorpotion2.SetData(info.blockLife);
			}
		} else { 
			if(colorpotion2 != null) { 
				Destroy(colorpotion2.gameObject);
				colorpotion2 = null;
			}
		}
		
		// Mirror visuals come from the "MirrorPool" pool instead of being created, so removing
		// them goes through BMPool.Abandon.
		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MIRROR_ON) { 
			if(mirrorSpine == null)
			{
				MirrorPoolHandler clone = BMPool.GetItem<MirrorPoolHandler>("MirrorPool");
				clone.transform.parent = transform;
				clone.transform.localPosition = Vector3.zero;
				clone.name = "mirrorSpine";
				clone.transform.localScale = Vector3.one * blockSize;
				mirrorSpine = clone;
				mirrorSpine.SetData(BlockBlocker.MIRRORON);
			} else { 
				mirrorSpine.SetData(BlockBlocker.MIRRORON);
			}
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MIRROR_OFF) {
			if(mirrorSpine == null)
			{
				MirrorPoolHandler clone = BMPool.GetItem<MirrorPoolHandler>("MirrorPool");
				clone.transform.parent = transform;
				clone.transform.localPosition = Vector3.zero;
				clone.name = "mirrorSpine";
				clone.transform.localScale = Vector3.one * blockSize;
				mirrorSpine = clone;
				mirrorSpine.SetData(BlockBlocker.MIRROROFF);
			} else { 
				mirrorSpine.SetData(BlockBlocker.MIRROROFF);
			}
			meshRenderer.enabled = false;
		} else {
			if(mirrorSpine != null) { 
				// The mirror is detached first so it is no longer tied to this block's transform
				// when it goes back to the pool.
				mirrorSpine.transform.parent = null;
				BMPool.Abandon(mirrorSpine.gameObject);
				mirrorSpine = null;
			}
		}

		// The honey overlay is shown only in the editor; in play, a honey block gets none.
		if(isEdit == true && info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.HONEY) { 
			if(honey == null) { 
				HoneyHandler fire = Widget.Create<HoneyHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "honey";
				fire.transform.localScale = Vector3.one * 1f;
				honey = fire;
			}
		} else { 
			if(honey != null) { 
				Destroy(honey.gameObject);
				honey = null;
			}
		}

		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BUBBLEPOT) { 
			if(bubblePotion == null) { 
				BubblePotionHandler fire = Widget.Create<BubblePotionHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				// On the right half of the world, where x > 0, the bubble potion is turned 180
				// degrees around y.
				if(transform.position.x > 0f) { 
					fire.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				}
				
				fire.name = "bubblePotion";
				fire.transform.localScale = Vector3.one * 1f;
				bubblePotion = fire;
				bubblePotion.SetData();
			} else { 
				bubblePotion.SetData();
			}
		} else { 
			if(bubblePotion != null) { 
				Destroy(bubblePotion.gameObject);
				bubblePotion = null;
			}
		}


		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BUTTERFLYCHEST) { 
			if(butterflyChest == null) { 
				ButterflyChestHandler fire = Widget.Create<ButterflyChestHandler>();
				fire.transform.parent = transform;
				fire.transform.localPosition = Vector3.zero + Vector3.back * z;
				fire.name = "butterfly";
				fire.transform.localScale = Vector3.one * 1f;
				butterflyChest = fire;
				butterflyChest.SetData();
			} else { 
				butterflyChest.SetData();
			}
		} else { 
			if(butterflyChest != null) { 
				Destroy(butterflyChest.gameObject);
				butterflyChest = null;
			}
		}

		// These branches hide the base mesh because an overlay draws the block. Several cases hide
		// it only outside edit mode, so the editor still shows the sprite.
		if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BLACKHOLE && isEdit == false) { 
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.THUNDERBIRD && isEdit == false) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.CRYSTALBALL && isEdit == false) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.OBSTACLE && info.detailType == (int)kObstacleBlockType.SUPERROCK && isEdit == false) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.BOMB && info.detailType == (int)kBombBlockType.BLUE) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.BOMB && info.detailType == (int)kBombBlockType.RED) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.BOMB && info.detailType == (int)kBombBlockType.BOMB) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.GOLDENROSE) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.TEAPOT) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MANDRAKE) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.DOUBLEBLOCK) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.TEAPOT || info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MIRROR_ON || info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.MIRROR_OFF) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.UNKNOWN && isEdit == false) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BUBBLEPOT) {
			meshRenderer.enabled = false;
		} else if(info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.BUTTERFLYCHEST) {
			meshRenderer.enabled = false;
		} else { 
			// Only when no overlay stands in for the block is the sprite name chosen from info and
			// the mesh shown.
			sprite.spriteName = BlockSpriteName.GetBlockName(info);
			meshRenderer.enabled = true;
		}
		
	}
	/// <summary>
	/// Returns the next color after the current one that has a nonzero weight, or 1 if there is
	/// none. Colors are 1-based, so starting the scan at index curColor skips the current color.
	/// With blockColor 2 and rate {5,0,0,3}, it checks rate[2], which is 0, then rate[3], and
	/// returns 4. The fallback of 1 does not check rate[0].
	/// </summary>
	public int GetColorPotColor() { 
		int curColor = info.blockColor;

		for(int i = curColor; i < rate.Length; i++) {
			if(rate[i] != 0) { 
				return i + 1;
			}
		}
		return 1;
	}
    /// <summary>
    /// Picks a color at random with chances in proportion to the weights in rate. With isExclude,
    /// the current color's weight is treated as 0 so the result is a different color.
    /// </summary>
    public void SetRandomColor(bool isExclude = false)
    {
        int[] newRate = new int[rate.Length];

        for (int i = 0; i < newRate.Length; i++)
        {
            if (isExclude == true && info.blockColor == i + 1)
            {
                // exclude
                newRate[i] = 0;
            }
            else
            {
                newRate[i] = rate[i];
            }
        }

        // Total weight. With rate {2,0,3} it is 5, and rand is a whole number from 1 to 5.
        int max = 0;
        for (int i = 0; i < newRate.Length; i++)
        {
            max += newRate[i];
        }
        // If every weight is 0, max is 0, rand is 1, the loop below never matches, and blockColor
        // stays as it was.
        int rand = Random.Range(1, max + 1);

        int prob = 0;
        // Walks the running total: with {2,0,3}, a rand of 1 or 2 gives color 1, and 3 to 5 give
        // color 3.
        for (int i = 0; i < newRate.Length; i++)
        {
            prob += newRate[i];
            if (rand <= prob)
            {
                info.blockColor = i + 1;
                break;
            }
        }
    }
	/// <summary>
	/// Forwards to the brooch overlay, so it needs a SPECIAL BROOCH block that has already been
	/// through DoDataExchange; IsDestroyBrooch needs the same.
	/// </summary>
	public bool SetBroochColor(BlockColor color) { 
		return brooch.SetColor(color);
	}
	public bool IsDestroyBrooch() { 
		return brooch.IsFullColor();
	}
	/// <summary>
	/// Needs the colorpotion2 overlay, which exists only for COLORPOTION2 blocks.
	/// </summary>
	public bool SetColorPotion2Color(BlockColor color) { 
		return colorpotion2.SetColor(color);
	}
	public bool IsDestroyColorPotion2() { 
		return colorpotion2.IsFullColor();
	}
	/// <summary>
	/// Shows an item state on the block and marks it changed. Color and chameleon blocks switch
	/// sprites, a bomb in COLROW state gets a glow, and every other case removes the glow.
	/// </summary>
	public void SetState(BlockItem state) { 
		if(info.blockType == (int)kBlockType.COLOR || (info.blockType == (int)kBlockType.SPECIAL && info.detailType == (int)kSpecialBlockType.CHAMELEON)) { 
			sprite.spriteName = BlockSpriteName.GetStateName(state, info);

			if(specialGlow != null) { 
				Destroy(specialGlow.gameObject);
				specialGlow = null;
			}
		} else if(info.blockType == (int)kBlockType.BOMB && state == BlockItem.COLROW) { 
			if(specialGlow == null) { 
				SpecialGlowHandler glow = Widget.Create<SpecialGlowHandler>();
				glow.transform.parent = transform;
				// Vector3.back * -1 places the glow one unit along +z, the opposite direction from
				// the overlays.
				glow.transform.localPosition = Vector3.zero + Vector3.back * (-1f);
				glow.name = "specialGlow";
				glow.transform.localScale = Vector3.one;
				specialGlow = glow;
			}
		} else { 
			if(specialGlow != null) { 
				Destroy(specialGlow.gameObject);
				specialGlow = null;
			}
		}
		// Stays CHANGE until InitState, which DoDataExchange calls, resets it to NONE.
		statusChange = BlockStatusChange.CHANGE;
	}
    public void InitState()
    {
        statusChange = BlockStatusChange.NONE;
    }
	public void StartShakeAnimation()
	{
        // This checks Unity's destroyed-object equality, so a shake asked for after the block is
        // destroyed does nothing.
        if(this == null) return;
        
		HOTween.Complete (transform);
		HOTween.Kill (transform);
		Vector3 end = transform.localPosition;
		end.x = end.x - 0.3f;
		// From starts the block 0.3 to the left and springs it back to its current spot with an
		// elastic ease. Running tweens are cleared first so the current position is the resting
		// one.
		HOTween.From (transform, 1f, new TweenParms ().Prop ("localPosition", end)
			.Ease (EaseType.EaseOutElastic, 0.1f, 0.15f));
	}
	public void StopShakeAnimation()
	{
		HOTween.Complete (transform);
		HOTween.Kill (transform);
	}
	/// <summary>
	/// Rocket and bomb blocks run their own hint. Other blocks dim and brighten three times, in a
	/// sequence whose id is the sprite object's instance ID, so that Stop and SetUpColor can
	/// complete it by that id.
	/// </summary>
	public void StartHintAnimation()
	{
		if (fireRocketIdle != null) {
			fireRocketIdle.StartHintAnimation ();
		} else if(bombIdle != null) {
			bombIdle.StartHintAnimation();
		} else {
			if (sprite == null) { 
				return;
			}
			// Completing any earlier hint with the same id keeps two sequences from tinting the
			// sprite at once.
			Holoville.HOTween.HOTween.Complete (sprite.gameObject.GetInstanceID ().ToString ());
			sprite.color = new Color (1f, 1f, 1f, 1f);
			Sequence sequence = new Sequence (new SequenceParms ().Id (sprite.gameObject.GetInstanceID ().ToString ()).Loops (3, LoopType.Yoyo));
			sequence.Append (HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("color", new Color (0.5f, 0.5f, 0.5f, 1f))));
			sequence.Append (HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("color", new Color (1f, 1f, 1f, 1f))));
			sequence.Play ();
		}
	}
	/// <summary>
	/// Ends the hint on whichever visual started it, and resets a plain sprite to full white.
	/// </summary>
	public void StopHintAnimation()
	{
		if (fireRocketIdle != null) {
			fireRocketIdle.StopHintAnimation ();
		} else if(bombIdle != null) { 
			bombIdle.StopHintAnimation();
		} else {
			if (sprite == null) { 
				return;
			}
			Holoville.HOTween.HOTween.Complete (sprite.gameObject.GetInstanceID ().ToString ());
			sprite.color = new Color (1f, 1f, 1f, 1f);
		}
	}
	/// <summary>
	/// Dims the sprite to 0.65 gray over 0.3 seconds, using the same instance-ID id as the hint so
	/// SetUpColor can end it.
	/// </summary>
	public void SetDownColor()
	{
        if(sprite == null) { 
            return;
        }

		sprite.color = new Color (1f, 1f, 1f, 1f);
		Sequence sequence = new Sequence (new SequenceParms ().Id (sprite.gameObject.GetInstanceID ().ToString ()));
		sequence.Append (HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("color", new Color (0.65f, 0.65f, 0.65f, 1f))));
        sequence.Play ();
	}
	/// <summary>
	/// Completes any id-tagged tint sequence and restores full white.
	/// </summary>
	public void SetUpColor()
	{
        if(sprite == null) { 
            return;
        }

        HOTween.Complete (sprite.gameObject.GetInstanceID ().ToString ());
        sprite.color = new Color (1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// The three touch handlers pass the event to the parent with this block as the argument. They
	/// do nothing once status is DESTROY.
	/// </summary>
	void TouchDownBlock(tk2dUIItem obj) 
	{
		if (status == BlockStatus.DESTROY) {
			return;
		}
		parent.SendMessage ("TouchDownBlock", this);
	}

	void TouchUpBlock(tk2dUIItem obj)
	{
		if (status == BlockStatus.DESTROY) {
			return;
		}
		parent.SendMessage ("TouchUpBlock", this);
	}

	void TouchBlock(tk2dUIItem obj)
	{
		if (status == BlockStatus.DESTROY) {
			return;
		}
		parent.SendMessage ("TouchBlock", this);
	}

	/// <summary>
	/// Pops the block in: it starts at twice its scale and half opacity, then tweens back to its
	/// previous scale and full opacity over 0.3 seconds.
	/// </summary>
	public void BoosterAnimation()
	{
        BMSoundHelper.Play("specialshow");
		Vector3 oldScale = transform.localScale;
		transform.localScale = Vector3.one * 2f;
		sprite.color = new Color (1f, 1f, 1f, 0.5f);
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", oldScale));
		HOTween.To (sprite, 0.3f, new TweenParms ().Prop ("color", new Color (1f, 1f, 1f, 1f)));
	}

	/// <summary>
	/// Finishes any position tween and returns the pooled mirror visual; other overlays are plain
	/// children of the block.
	/// </summary>
	public void Destroy()
	{
		HOTween.Complete(transform);
		if(mirrorSpine != null) { 
			mirrorSpine.transform.parent = null;
			BMPool.Abandon(mirrorSpine.gameObject);
			mirrorSpine = null;
		}
	}
}
