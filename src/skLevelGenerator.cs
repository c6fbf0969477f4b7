/*
 * Builds an endless side-scrolling course one segment at a time and scales its difficulty to how
 * well the last segment was played. Start builds the first segment in one go. Update watches the
 * player's x against segmentWaypoint and, once it is passed, starts a coroutine that raises
 * difficulty, clears the previous segment's objects, writes a run of randomly chosen obstacle
 * pieces, and ends with a coin-filled transition stretch that sets the next waypoint. Terrain goes
 * through skSplineWriter and pickups, enemies and barrels through skObjectWriter, both owned here;
 * the shared forceNoCoinsNext flag lets one piece suppress the coins of the next.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed class skLevelGenerator : MonoBehaviour
{
	public Transform player;
	
	public nlTerrain terrainPrefab;
	
	public Transform coinPrefab;
	public tk2dSprite coinTemplate;
	public Transform positiveFuelPrefab;
	public tk2dSprite positiveFuelTemplate;
	public Transform negativeFuelPrefab;
	public tk2dSprite negativeFuelTemplate;
	public Transform enemyPrefab;
	public tk2dSprite enemyTemplate;
	public Transform barrelPrefab;
	public Transform[] adornmentPrefabs;
	
	/// <summary>
	/// Grows without limit across segments; rand.difficulty receives a copy clamped to 1, while
	/// speedScale and the element count use the raw value.
	/// </summary>
	private float difficulty;
	private skRandom rand = new skRandom();
	
	/// <summary>
	/// Set by OnRestart and cleared at the start of each generated segment, so a single restart
	/// cancels both bonuses for the segment being played.
	/// </summary>
	private bool hasReset;
	private bool _firstSegment = true;
	/// <summary>
	/// X position that triggers the next segment; it stays 0 until the first transition segment
	/// sets it, and _GenerateNewSegment relies on that 0 to skip bonus scoring on the first build.
	/// </summary>
	private float segmentWaypoint;
	
	private skSplineWriter spline;
	private skObjectWriter objects;
	
	/// <summary>
	/// One-shot flag: the next coin-placing call consumes it and places nothing, which keeps coins
	/// off the ground right after a large drop or a fuel item.
	/// </summary>
	private bool forceNoCoinsNext;
	private bool _segmentAdShown;

	public void Start()
	{
		// The object writer must exist before the spline writer, because the spline's callback
		// hands each created piece to objects.AddOther.
		objects = new skObjectWriter(coinPrefab, positiveFuelPrefab, negativeFuelPrefab, enemyPrefab, barrelPrefab,
			coinTemplate, positiveFuelTemplate, negativeFuelTemplate, enemyTemplate);
		spline = new skSplineWriter(terrainPrefab, s => objects.AddOther(s.transform));
		
		// Drains the generator synchronously, so the whole first segment exists before the first
		// Update instead of being spread over frames.
		foreach (var a in _GenerateNewSegment()) {}
	}
	
	public void Update()
	{
		// Fires once per segment, 5 units before the waypoint; the first segment skips the banner,
		// and _segmentAdShown is cleared again when the waypoint is passed.
		if(player.position.x > segmentWaypoint-5f && !_segmentAdShown)
		{
            if (AdMob.instance != null && !_firstSegment)
            {
                AdMob.instance.showBanner(10f);
            }
            _segmentAdShown = true;
            _firstSegment = false;
		}
		
		if(player.position.x > segmentWaypoint)
		{
			// Moves the waypoint far ahead so this branch cannot fire again while the coroutine
			// runs; _CreateTransitionSegment later overwrites it with the real value.
			segmentWaypoint += 1000;
            _segmentAdShown = false;
			
			bool sparkBonus, coinBonus;
			// Bonuses are read here for the pedometer, before the new segment truncates the
			// objects they are counted from.
			_CalculateBonuses(out sparkBonus, out coinBonus);
			
			skPedometer.instance.hasReset = hasReset;
			skPedometer.instance.hasSparkBonus = sparkBonus;
			skPedometer.instance.hasCoinBonus = coinBonus;
			
			player.SendMessage("SetWaypoint");
			StartCoroutine(_GenerateNewSegment().GetEnumerator());
		}
	}
	
	private void _CalculateBonuses(out bool sparkBonus, out bool coinBonus)
	{
		// Counts negative fuel items whose animator is playing the Fade clip; more than one such
		// item cancels the spark bonus.
		var fades = objects.GetCurrentTransforms().Count(t => t.name == "Negative Fuel Prefab(Clone)" &&
			t.GetComponent<tk2dSpriteAnimator>().enabled == true && 
			t.GetComponent<tk2dSpriteAnimator>().CurrentClip.name == "Fade");
		var numCoins = 0;
		var numFaded = 0;
		foreach(var a in objects.GetCurrentTransforms().Where(c => c.name == "Coin Prefab(Clone)"))
		{
            // Coins carrying skOrbitEnemy are left out of both the total and the faded count.
            if (a.GetComponent<skOrbitEnemy>() == null)
            {
                numCoins++;
                if (a.GetComponent<tk2dSpriteAnimator>().enabled == true &&
                    a.GetComponent<tk2dSpriteAnimator>().CurrentClip.name == "Fade")
                {
                    numFaded++;
                }
            }
		}
		
		Debug.Log(numFaded + ";" + numCoins + ";" + ((float)numFaded / numCoins).ToString("0%"));
		
		sparkBonus = !hasReset && !(fades > 1);
		// The coin bonus needs about 90% of the counted coins faded: 9 of 10 gives 0.9 and passes,
		// 8 of 9 gives 0.889 and fails.
		coinBonus = !hasReset && ((float)numFaded / numCoins) >= 0.899f;
	}
	
	/// <summary>
	/// Runs as a coroutine from Update and synchronously from Start; the code before the first
	/// yield runs at once, so scoring, difficulty and clearing happen in the frame that starts it.
	/// </summary>
	private IEnumerable<WaitForEndOfFrame> _GenerateNewSegment()
	{
		if(!Mathf.Approximately(segmentWaypoint, 0f))
		{
			bool sparkBonus, coinBonus;
			_CalculateBonuses(out sparkBonus, out coinBonus);
			
			// Each bonus adds one to the score modifier and doubles the step: no bonus adds 0.05,
			// one adds 0.1, both add 0.2.
			var difficultyModifier = .05f;
			if(sparkBonus)
			{
				skScoreCounter.instance.modifier += 1;
				difficultyModifier *= 2.0f;
			}
			if(coinBonus)
			{
				skScoreCounter.instance.modifier += 1;
				difficultyModifier *= 2.0f;
			}
			difficulty += difficultyModifier;
		}
		rand.difficulty = Mathf.Min(1f, difficulty);
		hasReset = false;
		
		// Player speed grows with the unclamped difficulty, e.g. difficulty 0.6 gives speedScale
		// 1.2.
		player.GetComponent<skPlayerController>().speedScale = 1f + difficulty/3f;
		Debug.Log("diff: " + difficulty + "; speed " + player.GetComponent<skPlayerController>().speedScale);
		
		_DestroyLastSegment();
		
		// Each element yields its own frame sequence, and this loop flattens them so the terrain
		// is built across several frames.
		foreach(var elements in _GeneratePitArea())
		foreach(var a in elements) { yield return a; }
		
		// _CreateTransitionSegment is not an iterator, so its ground and coins are written as soon
		// as it is called; only the render it returns is spread over frames.
		foreach(var a in _CreateTransitionSegment()) { yield return a; }
		
		System.GC.Collect();
	}
	
	/// <summary>
	/// Writes a chain of obstacle pieces and yields each spline.Pit result so the caller can step
	/// through the rendering.
	/// </summary>
	private IEnumerable<IEnumerable<WaitForEndOfFrame>> _GeneratePitArea()
	{
		// The pit area starts with no coins on its first ground or pit, because both of these
		// calls suppress them.
		spline.IgnoreNextFlatGround();
		forceNoCoinsNext = true;
		
		var fuelDistance = 10f * player.GetComponent<skPlayerController>().speedScale;
		// At least 10 pieces; from difficulty 0.5 upward the count grows, e.g. 0.75 gives 15.
		var elements = Mathf.FloorToInt(Mathf.Max(10f, difficulty*20));
		
		Debug.Log(difficulty + ";" + elements);
		
		while(elements-->0)
		{
			var last = spline.lastEnd;
			// Once the spline has run fuelDistance past the last positive fuel, only the three
			// negative cases are drawn, each of which places positive fuel. fuelDistance grows by
			// 1 per piece, so forced fuel comes at longer intervals.
			var type = last.x > objects.lastPositiveFuel + fuelDistance ? rand.Int(-3, -1) : rand.Int(-3, 16);
			// Halving folds the non-negative draws two to one onto the cases 0 to 8, so draws 6
			// and 7 both become case 3.
			if(type >= 0) type /= 2;
			fuelDistance += 1f;
			switch(type)
			{
				// orbiting 3-way barrels
				case -3:
				
					spline.FlatGround(3f);
					
					var dir1 = Vector3.Normalize(new Vector3(1f, rand.Float(0f, 1f)));
					var dir2 = Vector3.Normalize(new Vector3(1f, rand.Float(0f, 1f)));
					yield return spline.Pit(new Vector3(3f, 0f) + dir1*4.25f + dir2*4.25f);
					// The centre of the orbit ring is the end of the first barrel's launch
					// direction, 4.25 units out from the first barrel.
					var mainBarrel = spline.lastStart + new Vector3(1f, 2f) + dir1 * 4.25f;
					
					objects.AddBarrel(spline.lastStart + new Vector3(1f, 2f), dir1);
					
					objects.AddBarrel(mainBarrel, dir2);
					
					var orbitCount = 6;
					{
						var speed = rand.EarlierBandedFloat(1f/8f, 9f/8f) *
							player.GetComponent<skPlayerController>().speedScale;
						for(int i = 0; i < orbitCount; ++i)
						{
							// Six items at phases i/6: slot 0 is always positive fuel, slot 3 is
							// also fuel below difficulty 0.4, slots 1 and 5 are negative fuel from
							// 0.8 up, and the rest are coins; at 0.5 that gives one fuel and five
							// coins.
							if(i == 0 || (i == 3 && difficulty < .4f))
							{
								objects.AddPositiveFuelOrbit(mainBarrel, 2f, (float)i/orbitCount, speed);
							}
							else if((i == 1 || i == 5) && difficulty >= .8f)
							{
								objects.AddNegativeFuelOrbit(mainBarrel, 2f, (float)i/orbitCount, speed);
							}
							else
							{
								objects.AddCoinOrbiting(mainBarrel, 2f, (float)i/orbitCount, speed);
							}
						}
					}
					
					spline.SetNextMin(3f);
					
					break;
				
				
				
				// barely passable hilly terrain
				case -2:
				
					spline.FlatGround(
						rand.EarlierBandedFloat(3f, 1.5f),
						rand.EarlierBandedFloat(-1f, -2f));
					_FlatGroundCoinChance(-1);
					
					objects.AddPositiveFuel(spline.lastEnd + new Vector3(.85f, -.2f) * rand.EarlierBandedFloat(-1f, 1.3f));
					
					yield return spline.Pit(3f, rand.Float(-1f, 1f));
					spline.SetNextMin(rand.EarlierBandedFloat(2.5f, 1f));
					
					break;
				
				
				
				// super high hills
				case -1:
				
					spline.FlatGround(3f);
					_FlatGroundCoinChance(-1);
					
					yield return spline.Pit(3f);
					_PitCoinChance(-1);
					
					objects.AddPositiveFuel(spline.lastEnd + new Vector3(
						rand.EarlierBandedFloat(2.5f, 1f),
						rand.EarlierBandedFloat(2.5f, 3.5f)));
					
					spline.SetNextMin(rand.EarlierBandedFloat(6f, 4.25f));
					forceNoCoinsNext = true;
					break;
				
				
				
				// hilly
				case 0:
				
					spline.FlatGround(2f);
					_FlatGroundCoinChance(-1);
					
					yield return spline.Pit(2f);
					
					// From 0.8 up, two negative fuel items form a gap whose size follows
					// rand.difficulty from 0.8 to 1: the gap narrows from 2.75 to 2.3 in the first
					// layout and widens from 0.25 to 0.7 in the second.
					if(difficulty >= .8f)
					{
						if(rand.Int(0, 1) == 0)
						{
							var y = rand.Float(.5f, 1.5f);
							objects.AddNegativeFuel(spline.lastMidpoint + new Vector3(0f, y));
							objects.AddNegativeFuel(spline.lastMidpoint + new Vector3(0f, y + Mathf.Lerp(2.75f, 2.3f,
								Mathf.InverseLerp(.8f, 1f, rand.difficulty))));
						}
						else
						{
							var y = rand.Float(1.75f, 2.25f);
							objects.AddNegativeFuel(spline.lastMidpoint + new Vector3(0f, y));
							objects.AddNegativeFuel(spline.lastMidpoint + new Vector3(0f, y + Mathf.Lerp(0.25f, .7f,
								Mathf.InverseLerp(.8f, 1f, rand.difficulty))));
						}
					}
					else
					{
						objects.AddNegativeFuel(spline.lastMidpoint + new Vector3(0f, rand.OuterBandedFloat(1f, 3f)));
					}
					
					spline.SetNextMin(rand.EarlierBandedFloat(2.5f, 3f));
					
					break;
				
				
				
				// slopey pit
				case 1:
					
					spline.FlatGround(2f);
					_FlatGroundCoinChance(-1);
					
					yield return spline.Pit(
						rand.EarlierBandedFloat(3f, 4.375f),
						rand.EarlierBandedFloat(-1f, 3f));
					_PitCoinChance(-1);
					spline.SetNextMin(rand.EarlierBandedFloat(2.5f, 1f));
					
					break;
				
				
				
				// 3 pits with small gaps
				case 2:
				
					spline.FlatGround(1f);
					_FlatGroundCoinChance(-1);
					// The pits use forced type 3, so _PitCoinChance lays the curved coin arc
					// unless its draw lands above 3.
					yield return spline.Pit(rand.Int(0, 1) == 0 ?
						rand.EarlierBandedFloat(3f, 5.375f) : rand.EarlierBandedFloat(3f, 1f));
					_PitCoinChance(3);
					
					spline.FlatGround(rand.EarlierBandedFloat(2.5f, .5f));
					_FlatGroundCoinChance(-1);
					yield return spline.Pit(rand.Int(0, 1) == 0 ?
						rand.EarlierBandedFloat(3f, 5.375f) : rand.EarlierBandedFloat(3f, 1f));
					_PitCoinChance(3);
					
					spline.FlatGround(rand.EarlierBandedFloat(2.5f, .5f));
					_FlatGroundCoinChance(-1);
					yield return spline.Pit(rand.Int(0, 1) == 0 ?
						rand.EarlierBandedFloat(3f, 5.375f) : rand.EarlierBandedFloat(3f, 1f));
					_PitCoinChance(3);
					
					spline.SetNextMin(1f);
					
					break;
				
				
				
				// pit with enemies
				case 3:
				
					spline.FlatGround(1f);
					_FlatGroundCoinChance(-1);
					
					var distance = new Vector3(0f, .5f);
					// Flooring a value in the 2 to 5.9 band gives 2 to 5 sub-pits.
					var count = Mathf.FloorToInt(rand.EarlierBandedFloat(2f, 5.9f));
					var first = true;
					while(count-->0)
					{
						var pitLength = new Vector3(
							rand.Float(Mathf.Lerp(3f, 2.75f, rand.difficulty), Mathf.Lerp(3f, 4.5f, rand.difficulty)),
							rand.Float(-.5f, .25f));
						// Each sub-pit gets its own coin chance, and all but the first are raised
						// by 1.
						_PitCoinChance(spline.lastEnd + distance + new Vector3(0f, first ? 0f : 1f),
							spline.lastEnd + distance + pitLength + new Vector3(0f, first ? 0f : 1f), -1);
						distance += pitLength;
						first = false;
						// The counter has already been decremented, so enemies go only between
						// sub-pits, never after the last one.
						if(count > 0)
							objects.AddEnemy(spline.lastEnd + distance);
					}
					
					// Below difficulty 0.4 the same total distance is laid out as three ground
					// pieces instead of one pit.
					if(difficulty >= .4f)
						yield return spline.Pit(distance); else
					{
						spline.FlatGround(0f, -2f + distance.y);
						spline.FlatGround(distance.x, 0f);
						spline.FlatGround(0f, 2f);
					}
					spline.SetNextMin(2f);
					
					break;
				
				
				
				// enemy-filled pitfall
				case 4:
				
					// Below 0.6 this case falls back to the plain enemy pit.
					if(difficulty < .6f) goto case 3;
					
					var oldDifficulty = rand.difficulty;
					// Remaps difficulty for this case only, e.g. 0.8 becomes 0.5; the old value is
					// restored before the break.
					rand.difficulty = Mathf.InverseLerp(.6f, 1f, rand.difficulty);
					
					spline.FlatGround(1f);
					_FlatGroundCoinChance(-1);
					
					var pitfallDistance = Vector3.down;
					var pitfallCount = Mathf.FloorToInt(rand.EarlierBandedFloat(1f, 7.9f));
					var same = 0;
					var firstPitfall = true;
					while(pitfallCount-->0)
					{
						var pitLength = same > 0 ?
							new Vector3(rand.Float(3f, Mathf.Lerp(3.5f, 4f, rand.difficulty)), 0f) :
							new Vector3(rand.Float(Mathf.Lerp(3f, 3.5f, rand.difficulty), Mathf.Lerp(3.5f, 5.5f, rand.difficulty)),
								rand.EarlierBandedFloat(-.75f, -1.75f));
						// Trace from same = 0: the first pit is sloped and same becomes 1; the
						// next is flat and same becomes 0; so sloped and flat pits alternate.
						if(same-- == 0) same = 1;
						_PitCoinChance(spline.lastEnd + pitfallDistance + new Vector3(0f, firstPitfall ? 0f : 1f), 
							spline.lastEnd + pitfallDistance + pitLength + new Vector3(0f, firstPitfall ? 0f : 1f), -1);
						if(pitfallCount > 0)
						{
							pitfallDistance += pitLength;
							firstPitfall = false;
							objects.AddEnemy(spline.lastEnd + pitfallDistance);
						}
						else
						{
							// The last pitfall's vertical drop is removed before its length is
							// added.
							pitLength.y = 0f;
							pitfallDistance += pitLength;
						}
					}
					yield return spline.Pit(pitfallDistance);
					spline.SetNextMin(rand.EarlierBandedFloat(4f, 1.25f));
					forceNoCoinsNext = true;
					
					rand.difficulty = oldDifficulty;
					
					break;
				
				
				
				// cakewalk
				case 5:
				
					spline.FlatGround(2f);
					
					var end = spline.lastEnd;
					
					var cakewalkDistance = 0f;
					var lastGround = true;
					var partCount = Mathf.FloorToInt(rand.EarlierBandedFloat(3f, 5.9f));
					while(partCount-->0)
					{
						// After a ground stretch only the pit subtypes 3 and 4 can be drawn; after
						// a pit a gentle curve may follow.
						var subtype = rand.Int(lastGround ? 3 : 1, 4);
						switch(subtype)
						{
							// gentle curve
							case 1:
							case 2:
								// Coming out of a pit, an extra partial column is placed first,
								// with more items as difficulty passes 0.2 and 0.6.
								if(!lastGround)
								{
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
									
									if(difficulty >= .2f)
										objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
									
									if(difficulty >= .6f)
										objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 2f));
									
									cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								}
								
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 2f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 1f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								if(subtype == 2)
								{
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 2f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 1f));
									cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								}
								
								lastGround = true;
								break;
							
							// pit entrance
							case 3:
							
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
								if(difficulty >= .2f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
								if(difficulty >= .6f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 2f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
							
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
								if(difficulty >= .4f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 0f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								lastGround = false;
								break;
							
							// pit center
							case 4:
							
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								if(difficulty >= .2f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
								if(difficulty >= .2f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 3f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 0f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								if(difficulty >= .4f)
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 1f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 0f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								if(difficulty >= 1f)
								{
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
									objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 0f));
									cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								}
								
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 5f));
								objects.AddNegativeFuel(end + new Vector3(cakewalkDistance, 4f));
								cakewalkDistance += rand.EarlierBandedFloat(1.5f, 9.0f/8);
								
								lastGround = false;
								break;
						}
					}
					
					// The columns are only placed objects; the terrain under them is a single flat
					// stretch 1 unit longer than all the columns.
					spline.FlatGround(cakewalkDistance + 1f);
					
					break;
				
				
				
				// moving fuel
				case 6:
				
					spline.FlatGround(2f);
					spline.FlatGround(4f);
					
					objects.AddNegativeFuelMoving(spline.lastMidpoint + new Vector3(0f, 3f), spline.lastMidpoint,
						rand.Float(0f, 1f), rand.EarlierBandedFloat(.25f, 1.5f));
					
					break;
				
				
				
				// fuel spinner
				case 7:
				
					spline.FlatGround(2f);
					spline.FlatGround(14f);
					
					// Six to twelve negative fuel items spaced evenly around a radius 5 ring over
					// the 14-unit flat.
					var spinnerCount = Mathf.FloorToInt(rand.EarlierBandedFloat(6f, 12.9f));
					var spinnerSpeed = rand.EarlierBandedFloat(1f/16f, 15f/128f) *
						player.GetComponent<skPlayerController>().speedScale;
					for(int i = 0; i < spinnerCount; ++i)
					{
						objects.AddNegativeFuelOrbit(spline.lastMidpoint, 5f, (float)i/spinnerCount, spinnerSpeed);
					}
					
					break;
				
				
				
				// barrels
				case 8:
				
					spline.FlatGround(3f);
					
					var delta = new Vector3(1f, 2f);
					
					{
						var barrelCount = Mathf.FloorToInt(rand.EarlierBandedFloat(1.0f, 3.9f));
						for(int i = 0; i < barrelCount; ++i)
						{
							var barrelSpeed = rand.EarlierBandedFloat(1f/4f,
								difficulty <= .6 ? 2f/4f : 4f/4f) *
								player.GetComponent<skPlayerController>().speedScale * 3f/4f;
							var dir = Vector3.Normalize(new Vector3(1f, rand.Float(0f, 1f)));
							
							var angle = -Vector3.Angle(Vector3.up, dir);
							float startAngle;
							float endAngle;
							
							// Up to 0.6 a barrel swings 45 to 70 degrees either side of its launch
							// direction; above that it gets a fixed start value and a full-turn
							// end angle in a random direction.
							if(difficulty <= .6f)
							{
								startAngle = angle-rand.EarlierBandedFloat(45f, 70f);
								endAngle = angle+rand.EarlierBandedFloat(45f, 70f);
							}
							else
							{
								startAngle = -1000f;
								endAngle = rand.Int(0, 1) == 0 ? 360f : -360f;
							}
							
							objects.AddBarrelRotating(spline.lastEnd + delta, rand.Float(0f, 1f),
								startAngle, endAngle, barrelSpeed);
							
							// Each barrel is placed where the previous one launches, 2.75 to 3.5
							// units along its direction.
							delta += dir * rand.EarlierBandedFloat(
								2.75f, 3.5f);
						}
					}
					
					// Removes the first barrel's (1,2) offset and adds 3 of run-up, so the pit
					// spans the whole barrel chain.
					delta -= new Vector3(1f, 2f);
					delta += new Vector3(3f, 0f);
					yield return spline.Pit(delta);
					
					spline.SetNextMin(rand.EarlierBandedFloat(5f, 3f));
					
					break;
			}
		}
	}
	
	/// <summary>
	/// Places coins or an adornment along the last spline piece; forceType replaces only draws 0 to
	/// 2.
	/// </summary>
	private void _FlatGroundCoinChance(int forceType = -1)
	{
		if(forceNoCoinsNext)
		{
			forceNoCoinsNext = false;
			return;
		}
		
		var localSpline = spline.lastEnd - spline.lastStart;
		var local = localSpline.normalized;
		// The normal is perpendicular to the piece within the plane; for a level piece, (1,0,0)
		// crossed with back gives (0,1,0), straight up.
		var localNormal = Vector3.Cross(local, Vector3.back);
		var center = spline.lastMidpoint;
		
		var type = rand.Int(0, 4);
		if(forceType != -1 && type <= 2) type = forceType;
		switch(type)
		{
			// normal
			case 0:
				// For a 5-unit piece this gives 1.875, so j takes -1.875, -0.625 and 0.625; with
				// the final coin that is seven coins in a zigzag.
				var zigzagLengthCoef = Mathf.Floor(localSpline.magnitude / 1.25f - .5f) * 1.25f/2f;
				for(float j = -zigzagLengthCoef; j < zigzagLengthCoef-.05f; j += 1.25f)
				{
					objects.AddCoin(center + j * local + .5f * localNormal);
					objects.AddCoin(center + (j + .625f) * local + 1f * localNormal);
				}
				objects.AddCoin(center + zigzagLengthCoef * local + .5f * localNormal);
				break;
			
			// double/triple rows
			case 1:
			case 2:
				var rowsLengthCoef = Mathf.Floor(localSpline.magnitude / .8125f - 1f) * .8125f/2f;
				// Sloped pieces, where the normal has an x part, get a single row instead of two.
				if(!Mathf.Approximately(localNormal.x, 0f))
				{
					type = 1;
				}
				for(int k = 0; k < type; ++k)
					for(float j = -rowsLengthCoef; j <= rowsLengthCoef+.05f; j += .8125f)
						objects.AddCoin(center + j * local + (.5f + k*.8125f) * localNormal);
				break;
			
			// theme cakewalk adornment
			default:
				// Adornments are placed only on level pieces and only if any prefabs are assigned.
				if(Mathf.Approximately(localSpline.y, 0f) && adornmentPrefabs.Length > 0)
				{
					var adornment = (Transform)Instantiate(adornmentPrefabs[UnityEngine.Random.Range(0, adornmentPrefabs.Length)]);
					adornment.position += center;
					objects.AddOther(adornment);
				}
				break;
		}
	}
	
	private void _PitCoinChance(int forceType = -1)
	{
		_PitCoinChance(spline.lastStart, spline.lastEnd, forceType);
	}
	
	/// <summary>
	/// Takes explicit end points so the enemy cases can place coins over sub-pits that are not yet
	/// written to the spline.
	/// </summary>
	private void _PitCoinChance(Vector3 lastStart, Vector3 lastEnd, int forceType = -1)
	{
		if(forceNoCoinsNext)
		{
			forceNoCoinsNext = false;
			return;
		}
		
		// The centre uses the start point's height only, so on a sloped pit the coins follow the
		// start height.
		var center = new Vector3((lastStart.x + lastEnd.x) / 2f, lastStart.y);
		var type = rand.Int(0, 6);
		if(type <= 3 && forceType != -1) type = forceType;
		switch(type)
		{
			// coin tower
			case 0:
				// Heights 1.625, 2.4375 and 3.25 give a three-coin tower.
				var height = 1.625f;
				for(; height <= 3.3f; height += .8125f)
					objects.AddCoin(center + new Vector3(0f, height));
				break;
			
			// created helix
			case 1:
			case 2:
				// Two coin pairs at r = 1.25 and 2.5; a coef of -1 mirrors the zigzag.
				var coef = rand.Int(0, 3) == 2 ? -1f : 1f;
				for(float r = 1.25f; r <= 2.55f; r += 1.25f)
				{
					objects.AddCoin(center + new Vector3(.3125f*coef, r + .625f));
					objects.AddCoin(center + new Vector3(-.3125f*coef, r));
				}
				break;
			
			// exact curve
			case 3:
				var localSpline = lastEnd - lastStart;
				var local = localSpline.normalized;
				// A parabola peaking at lengthCoef + 1.5 above the centre; a 3-unit pit gives
				// lengthCoef 1.125 and four coins at j = ±0.375 and ±1.125.
				var lengthCoef = Mathf.Floor(localSpline.magnitude / .75f - 1f) * .75f/2f;
				for(float j = -lengthCoef; j <= lengthCoef+.05f; j += .75f)
					objects.AddCoin(center + j * local + new Vector3(0f, -j*j/2f + lengthCoef + 1.5f));
				break;
		}
	}
	
	private void _DestroyLastSegment()
	{
		objects.Truncate();
	}
	
	private IEnumerable<WaitForEndOfFrame> _CreateTransitionSegment()
	{
		// A leftover suppression flag is cleared here so it does not carry into the next segment;
		// the zero-length ground piece is added in that case only.
		if(forceNoCoinsNext)
		{
			forceNoCoinsNext = false;
			spline.FlatGround(0f);
		}
		
		// The waypoint lies 6 units into the 25-unit run-out, so Update fires the next segment
		// while the player is on this flat stretch.
		segmentWaypoint = spline.lastEnd.x + 6f;
		
		spline.FlatGround(25f);
		spline.FlatGround(21f);
		
		// SPECIAL COINS!
		var localSpline = spline.lastEnd - spline.lastStart;
		var local = localSpline.normalized;
		var localNormal = Vector3.Cross(local, Vector3.back);
		var center = spline.lastMidpoint;
		// On the 21-unit stretch this gives 9.75, so each of the two rows holds 25 coins.
		var lengthCoef = Mathf.Floor(localSpline.magnitude / .8125f - 1f) * .8125f/2f;
		for(int j = 0; j < 2; ++j)
			for(float i = -lengthCoef; i <= lengthCoef+.05f; i += .8125f)
				objects.AddTransitionCoin(center + i * local + (j*.8125f + .5f) * localNormal);
		
		for(int i = 1; i < 4; ++i)
		{
			// Three positive fuel items at the quarter points, 2.75 units above the stretch.
			objects.AddTransitionPositiveFuel(spline.lastStart + (i/4f) * localSpline + 2.75f * localNormal);
		}
		
		spline.FlatGround(5f);
		
		// The returned render sequence is what _GenerateNewSegment yields through frame by frame.
		return spline.Render();
	}
	
	public void OnRestart()
	{
		// Marks the segment as restarted so _CalculateBonuses withholds both bonuses until the
		// next segment is generated.
		hasReset = true;
		
		foreach(var a in objects.GetCurrentTransforms())
		{
			a.SendMessage("OnReset", SendMessageOptions.DontRequireReceiver);
			
			var sa = a.GetComponent<tk2dSpriteAnimator>();
			// Coins keep their current animation; other animated objects switch to the synced
			// animator and go back to Idle.
			if(sa != null && a.tag != "Coin")
			{
				sa.GetComponent<skSyncedAnimator>().SwitchToSyncedAnimator();
				sa.Play("Idle");
			}
			
			// Colliders are turned back on for all objects except coins and adornments.
			if(a.tag != "Coin" && a.tag != "Adornment")
				a.collider.enabled = true;
		}
	}
}
