/*
 * Spawns one-shot board effects. Each static method copies the caller's position, floors its z,
 * gets a handler, places and scales it, names it and calls its Play with the event's own
 * arguments. NormalCrash, MirrorChange, TrapChange and DustChange take their handler from BMPool
 * by a string key; every other method makes one with Widget.Create. Most effects are scaled to
 * Coordinate.sizeX times blockSize; TrapChange uses layerSize, DustChange uses sizeX alone, and
 * BrushCrash sets no scale. The methods share only the two static size fields, so they can be
 * called in any order and each call yields its own handler.
 */
using UnityEngine;

public static class BlockAnimation
{	
	/// <summary>
	/// Multiplied by Coordinate.sizeX to give the uniform scale of nearly every effect; with sizeX
	/// of 1 an effect is 0.85 units wide. The field is public and mutable, so a new value changes
	/// only effects spawned after the write, not ones already placed.
	/// </summary>
	public static float blockSize = 0.85f;
	/// <summary>
	/// Read only by TrapChange. It is slightly larger than blockSize, so with sizeX of 1 a trap
	/// effect is 0.86 units wide against 0.85 for the others.
	/// </summary>
	public static float layerSize = 0.86f;
	
	public static void NormalCrash(Vector3 position, BlockColor color)
	{
		// Vector3 is a struct passed by value, so flooring changes only this local copy and not
		// the caller's vector. Flooring rounds toward negative infinity: a z of 3.7 becomes 3, and
		// -0.2 becomes -1.
		position.z = Mathf.Floor(position.z);
		
		// Pool lookup by the key "NormalCrash" with a null second argument. The handler may be a
		// reused object rather than a new one, which is why position, scale and name are all set
		// again before Play.
		NormalCrashHandler pHandler = BMPool.GetItem<NormalCrashHandler>("NormalCrash", null);
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "normalCrush";
		pHandler.Play (color);		
	}
	
	/// <summary>
	/// isSound defaults to true and is handed unchanged to the handler's Play.
	/// </summary>
	public static void BroochCrash (Vector3 position, bool isSound = true)
	{
		position.z = Mathf.Floor(position.z);
		
		BroochCrashHandler pHandler = Widget.Create<BroochCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "broochCrush";
		pHandler.Play (isSound);		
	}
	
	public static void CageCrash (Vector3 position)
	{	
		position.z = Mathf.Floor(position.z);
		
		CageCrashHandler pHandler = Widget.Create<CageCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "cageCrush";
		pHandler.Play ();		
	}
	
	/// <summary>
	/// Both the block color and the remaining life go to Play, so the handler can pick its look
	/// from them.
	/// </summary>
	public static void ColorStoneSlabCrash (Vector3 position, BlockColor color, int life)
	{	
		position.z = Mathf.Floor(position.z);
		
		ColorStoneSlabCrashHandler pHandler = Widget.Create<ColorStoneSlabCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "colorStoneSlabCrash";
		pHandler.Play (color, life);		
	}
	
	public static void StoneCrash (Vector3 position)
	{	
		position.z = Mathf.Floor(position.z);
		
		StoneCrashHandler pHandler = Widget.Create<StoneCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "StoneCrash";
		pHandler.Play ();		
	}
	
	/// <summary>
	/// life is passed to Play as it is, with no range check here.
	/// </summary>
	public static void TileCrash (Vector3 position, int life)
	{	
		position.z = Mathf.Floor(position.z);
		
		TileCrashHandler pHandler   = Widget.Create<TileCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "tileCrash";
		pHandler.Play (life);		
	}
	
	public static void LampCrash (Vector3 position, int life)
	{
		position.z = Mathf.Floor(position.z);
		
		LampCrashHandler pHandler = Widget.Create<LampCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "lampCrush";
		pHandler.Play ();
	}
	
	/// <summary>
	/// This object gets the same name, "bombCrash", as the one from BombCrash, so the name alone
	/// cannot tell the two effects apart.
	/// </summary>
	public static void BombxBombCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		BombxBombCrashHandler pHandler = Widget.Create<BombxBombCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bombCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// itemType is forwarded to Play, so one handler type serves several item kinds.
	/// </summary>
	public static void BombCrash(Vector3 position, BlockItem itemType)
	{
		position.z = Mathf.Floor(position.z);
		
		BombCrashHandler pHandler = Widget.Create<BombCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bombCrash";
		pHandler.Play (itemType);
	}
	
	public static void BombAfterCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		BombAfterCrashHandler pHandler = Widget.Create<BombAfterCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bombAfterCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// RocketCrash and RocketCrashC differ only in the handler type they create; both name the
	/// object "rocketCrash" and forward the grid point, item type and useItem flag, which defaults
	/// to false.
	/// </summary>
	public static void RocketCrash(Point point, Vector3 position, BlockItem itemType, bool useItem = false)
	{
		position.z = Mathf.Floor(position.z);
		
		RocketCrashHandler pHandler = Widget.Create<RocketCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "rocketCrash";
		pHandler.Play (point, itemType, useItem);
	}
	
	public static void RocketCrashC(Point point, Vector3 position, BlockItem itemType, bool useItem = false)
	{
		position.z = Mathf.Floor(position.z);
		
		RocketCrashCHandler pHandler = Widget.Create<RocketCrashCHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "rocketCrash";
		pHandler.Play (point, itemType, useItem);
	}
	
	public static void BombRocketCrash(Point point, Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		BombRocketCrashHandler pHandler = Widget.Create<BombRocketCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bombRocketCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// The scale follows the usual rule, and the only extra step is the y rotation chosen from the
	/// sign of x below.
	/// </summary>
	public static void DrillCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		DrillCrashHandler pHandler = Widget.Create<DrillCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		// Left of x = 0 the effect is turned 180 degrees about y; otherwise it is not rotated.
		pHandler.transform.localRotation = Quaternion.Euler(0 , ( position.x < 0 ? 180 : 0 ) , 0);
		pHandler.name = "drillCrash";
		pHandler.Play();
	}
	
	public static void BrushCrash(Vector3 position, int color)
	{
		position.z = Mathf.Floor(position.z);
		
		BrushCrashHandler pHandler = Widget.Create<BrushCrashHandler>();
		// No localScale is set here, unlike the other effects, so the handler keeps the scale it
		// was created with.
		pHandler.transform.position = position;
		// Left of x = 0 the effect is turned 180 degrees about y, in the same way as DrillCrash.
		pHandler.transform.localRotation = Quaternion.Euler(0 , ( position.x < 0 ? 180 : 0 ) , 0);
		pHandler.name = "brushCrash";
		pHandler.Play (color);
	}
	
	public static void MagicBallCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		MagicBallCrashHandler pHandler = Widget.Create<MagicBallCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "magicBallCrash";
		pHandler.Play ();
	}
	
	public static void ColorMagicBallCrash(Vector3 position, BlockColor color)
	{
		position.z = Mathf.Floor(position.z);
		
		ColorMagicBallCrashHandler pHandler = Widget.Create<ColorMagicBallCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "colorMagicBallCrash";
		pHandler.Play (color);
	}
	
	/// <summary>
	/// color is an int that defaults to 0 when the caller leaves it out.
	/// </summary>
	public static void CrystalCrash(Vector3 position, int color = 0)
	{
		position.z = Mathf.Floor(position.z);
		
		CrystalCrashHandler pHandler = Widget.Create<CrystalCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "crystalCrash";
		pHandler.Play (color);
	}
	
	/// <summary>
	/// The sound is picked by the caller and passed in as a name; ShellCrash and TreasureChestCrash
	/// are the only methods here that take one.
	/// </summary>
	public static void ShellCrash(Vector3 position, string soundName)
	{
		position.z = Mathf.Floor(position.z);
		
		ShellCrashHandler pHandler = Widget.Create<ShellCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "shellCrash";
		pHandler.Play (soundName);
	}
	
	public static void GoldenRoseCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		GoldenRoseCrashHandler pHandler = Widget.Create<GoldenRoseCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "goldenRoseCrash";
		pHandler.Play ();
	}
	
	public static void TreasureChestCrash(Vector3 position, string soundName)
	{
		position.z = Mathf.Floor(position.z);
		
		TreasureChestCrashHandler pHandler = Widget.Create<TreasureChestCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "treasureChestCrash";
		pHandler.Play (soundName);
	}

	public static void IceCrash(Vector3 position) {
	  position.z = Mathf.Floor(position.z);
	  
	  IceCrashHandler pHandler = Widget.Create<IceCrashHandler>();
	  pHandler.transform.position = position;
	  pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
	  pHandler.name = "iceCrash";
	  pHandler.Play();
	}

	/// <summary>
	/// Uses the same placement and scale as IceCrash, but through its own handler type.
	/// </summary>
	public static void IceCreate(Vector3 position) {
	  position.z = Mathf.Floor(position.z);
	  
	  IceCreateHandler pHandler = Widget.Create<IceCreateHandler>();
	  pHandler.transform.position = position;
	  pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
	  pHandler.name = "iceCreate";
	  pHandler.Play();
	}
	
	//play animation cube
	public static void CubeStateCrash(Vector3 position, float crushTime, BlockColor color)
	{
		position.z = Mathf.Floor(position.z);
		
		CubeStateCrashHandler pHandler = Widget.Create<CubeStateCrashHandler> ();
		// After flooring, z is lowered by 10 more, so a z of 2.4 becomes 2 and then -8.
		// HoneyCrash, HoneyjarCrash, CubeDoubleCrash, ComposesCrash and OwlcandleBigCrash use the
		// same offset.
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "cubeStateCrash";
		// crushTime goes to Play together with the color, so the caller decides how long the
		// effect lasts.
		pHandler.Play(crushTime, color);
	}
	
	//play animation honey
	public static void HoneyCrash(Vector3 position, int life)
	{
		position.z = Mathf.Floor(position.z);
		
		HoneyCrashHandler pHandler = Widget.Create<HoneyCrashHandler> ();
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "honeyCrash";
		pHandler.Play(life);
	}
	
	public static void HoneyjarCrash(Vector3 position, int life)
	{
		position.z = Mathf.Floor(position.z);
		
		HoneyjarCrashHandler pHandler = Widget.Create<HoneyjarCrashHandler> ();
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "honeyjarCrash";
		pHandler.Play(life);
	}

	public static void CubeBeam(Vector3 position, Vector3 targetPos, float delay, bool useItem = false)
	{
		position.z = Mathf.Floor(position.z);
		
		CubeBeamHandler pHandler = Widget.Create<CubeBeamHandler>();
		// The beam is shifted by 9 along Vector3.back rather than 10, so from a floored z of 2 it
		// sits at -7.
		pHandler.transform.position = position + Vector3.back * 9;
		// Rad2Deg converts radians to degrees. The atan2 gives the angle from the target back to
		// the start, and the +180 below turns it to face the target. For a start at (0,0) and a
		// target at (3,4): atan2(-4,-3) is about -126.87, so the rotation is about 53.13.
		float rot = Mathf.Rad2Deg * Mathf.Atan2(position.y - targetPos.y, position.x - targetPos.x);
		pHandler.transform.localRotation = Quaternion.Euler( 0 , 0, rot + 180);
		
		// Both z values are zeroed only after the transform and rotation are set, so the length is
		// measured in the xy plane alone. From (0,0,5) to (3,4,-2) it comes out as 5, not about
		// 8.6.
		position.z = targetPos.z = 0;
		float dist = Vector3.Distance(position, targetPos);
		
		// The scale is read before it is cleared, so y and z keep the handler's created values
		// while x becomes the beam length; for the example above the target scale has x of 5.
		Vector3 localScale = pHandler.transform.localScale;
		localScale.x = dist;
		// The visible scale starts at zero, and Play receives the target scale together with the
		// delay, presumably to grow the beam toward that scale.
		pHandler.transform.localScale = Vector3.zero;
		pHandler.name = "cubeBeam";
		pHandler.Play (localScale, delay, useItem);
	}
	
	//play animation doublecrash
	public static void CubeDoubleCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		CubeDoubleCrashHandler pHandler = Widget.Create<CubeDoubleCrashHandler>();
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "cubeDoubleCrash";
		pHandler.Play ();
	}
	
	//play animation bonus time
	public static void BonusTime(Vector3 startPosition, Vector3 endPosition, float time = 1.5f)
	{
		// The start z is floored and then lowered by 20, so 3.6 becomes 3 and then -17.
		startPosition.z = Mathf.Floor(startPosition.z) - 20;
		// The end z is taken from the already adjusted start z, not from the end's own z, so both
		// ends share -17 in the example and the caller's end z is dropped.
		endPosition.z = Mathf.Floor(startPosition.z);
		
		BonusTimeHandler pHandler = Widget.Create<BonusTimeHandler>();
		pHandler.transform.position = startPosition;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bonusTime";
		// time defaults to 1.5 and is passed with both endpoints, and the transform already stands
		// at the start.
		pHandler.Play(startPosition, endPosition, time);
	}
	
	//play animation bonus ladybug
	public static void LadyBugPang(Vector3 startPosition)
	{
		// No z offset is added, so the effect stays at the floored z of the start point.
		startPosition.z = Mathf.Floor(startPosition.z);
		
		LadyBugPangHandler pHandler = Widget.Create<LadyBugPangHandler>();
		pHandler.transform.position = startPosition;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "ladyBugPang";
		pHandler.Play();
	}
	
	/// <summary>
	/// color is an int here, where several other methods take a BlockColor.
	/// </summary>
	public static void LadyBugFly(Vector3 startPosition, int color)
	{
		startPosition.z = Mathf.Floor(startPosition.z);
		
		LadybugFlyHandler pHandler = Widget.Create<LadybugFlyHandler>();
		pHandler.transform.position = startPosition;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "ladyBugFly";
		pHandler.Play(color);
	}
	
	//play animation bombAfter
	public static void BombAfterMove(Vector3 startPosition, Vector3 endPosition, float time = 1.5f)
	{
		startPosition.z = Mathf.Floor(startPosition.z);
		// As in BonusTime the end z copies the start z, but there is no -20 shift, so the move
		// runs in the start's floored z plane.
		endPosition.z = Mathf.Floor(startPosition.z);
		
		BombMoveHandler pHandler = Widget.Create<BombMoveHandler>();
		pHandler.transform.position = startPosition;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bombMove";
		pHandler.Play (startPosition, endPosition, time);
	}
	
	//play animation mirrorChange
	public static void MirrorChange(Vector3 position, GameObject mirrorObj, bool isShowMouse)
	{
		position.z = Mathf.Floor(position.z);
		
		// Pooled under the key "MirrorPool". The mirror object and the isShowMouse flag are passed
		// to Play, which acts on an object the caller already owns.
		MirrorPoolHandler pHandler = BMPool.GetItem <MirrorPoolHandler>("MirrorPool", null);
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "mirrorChange";
		pHandler.Play (mirrorObj, isShowMouse);
	}
	
	//play animation trapChange
	public static void TrapChange(Vector3 position, GameObject trapObj, bool isOpen)
	{	
		position.z = Mathf.Floor(position.z);
		
		// Pooled under "TrapPool". isOpen is forwarded to Play together with the trap object.
		TrapPoolHandler pHandler = BMPool.GetItem<TrapPoolHandler>("TrapPool", null);
		
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * layerSize;
		
		pHandler.name = "trapChange";
		
		pHandler.Play(trapObj, isOpen);
	}
	
	//play animation dustChange
	public static void DustChange (Vector3 startPosition, Vector3 endPosition)
	{
		startPosition.z = Mathf.Floor(startPosition.z);
		// The end z is set from the start z in the same way as in BombAfterMove, so both points
		// share one z plane.
		endPosition.z = Mathf.Floor(startPosition.z);
		
		DustPoolHandler pHandler = BMPool.GetItem<DustPoolHandler>("DustPool", null);
		pHandler.transform.position = startPosition;
		// blockSize is left out, so the dust covers a full Coordinate.sizeX cell instead of 85
		// percent of it.
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX;
		pHandler.name = "dustChange";
		pHandler.Play(startPosition, endPosition);
	}
	
	//play animation composeCrash
	public static void ComposesCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		ComposesCrashHandler pHandler = Widget.Create<ComposesCrashHandler>();
		// The same -10 z offset as the cube and honey effects keeps this effect off the block's
		// own plane.
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize; 
		pHandler.name = "composesCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// BathCrash sets the plain position and the usual scale and passes nothing to Play.
	/// </summary>
	public static void BathCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		BathCrashHandler pHandler = Widget.Create<BathCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "bathCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// ButterflyChestCrash follows the same pattern, and the object is named "butterflyChest".
	/// </summary>
	public static void ButterflyChestCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		ButterflyChestCrashHandler pHandler = Widget.Create<ButterflyChestCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "butterflyChest";
		pHandler.Play ();
	}
	
	/// <summary>
	/// life goes to Play, and the position is moved by -10 in z like the other offset effects.
	/// </summary>
	public static void OwlcandleBigCrash(Vector3 position, int life)
	{
		position.z = Mathf.Floor(position.z);
		
		OwlcandleBigCrashHandler pHandler = Widget.Create<OwlcandleBigCrashHandler>();
		pHandler.transform.position = position + Vector3.back * 10;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "owlcandleBigCrash";
		pHandler.Play (life);
	}
	
	/// <summary>
	/// CrystalBallOn and CrystalBallCrash use separate handler types at the same position and
	/// scale, so showing the ball and breaking it are two calls.
	/// </summary>
	public static void CrystalBallOn(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		CrystalBallOnHandler pHandler = Widget.Create<CrystalBallOnHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "crystalOn";
		pHandler.Play ();
	}
	
	public static void CrystalBallCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		CrystalBallCrashHandler pHandler = Widget.Create<CrystalBallCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "crystalBallCrash";
		pHandler.Play ();
	}
	
	/// <summary>
	/// MetalCrash places a new handler at the floored position with the usual scale and passes
	/// nothing to Play.
	/// </summary>
	public static void MetalCrash(Vector3 position)
	{
		position.z = Mathf.Floor(position.z);
		
		MetalCrashHandler pHandler = Widget.Create<MetalCrashHandler>();
		pHandler.transform.position = position;
		pHandler.transform.localScale = Vector3.one * Coordinate.sizeX * blockSize;
		pHandler.name = "metalCrash";
		pHandler.Play ();
	}
}
