using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Lays road tiles ahead of the player's car one at a time. Each new tile starts where the previous
/// tile's roadEndCoords child sits and takes that child's rotation.
/// </summary>
public class roadGenerate : MonoBehaviour {
    [SerializeField]
    private float roadGlobalScale = 1f;
    /// <summary>
    /// Spawn point of the first tile. After each spawn it holds the end point of the last tile.
    /// </summary>
    public Vector3 lastRoadTilePosition = new Vector3(0f, -0.5f, 0f);
    public Vector3 lastRoadTileEndRotation = new Vector3(0f, 0f, 0f);
    private float newTileToPlayerDist;
    private GameObject loadingRoadPrefab;
    private GameObject player;

    [SerializeField]
    private float difficultyIncreaseInSeconds = 15f; // with this time difficulty will be increased
    [SerializeField]
    private int hardenessIncreaseStep = 10;
    [SerializeField]
    private int trafficIncreaseStep = 10;
    [SerializeField]
    private int hillsPercentageIncreaseStep = 10;
    [SerializeField]
    private int maxHillsPercentage = 40;
    [SerializeField]
    private int sideMountainsAppearancePercentage = 100;

    //current spawned gameobject
    private GameObject lastTile;
    //road prefabs
    public GameObject roadPref_Straight; //straight road
    public GameObject roadPrefR_Light, roadPrefL_Light; //light right and left shifted roads
    public GameObject roadPrefR_Easy, roadPrefL_Easy; //easy right and left shifted roads
    public GameObject roadPrefR_Medium, roadPrefL_Medium; //medium right and left shifted roads
    public GameObject roadPrefR_Hard, roadPrefL_Hard; //hard right and left shifted roads
    public GameObject roadPrefR_Extreme, roadPrefL_Extreme; //extreme right and left shifted roads
    public GameObject roadPref_Up, roadPref_Down; //roads for gradually increasing/decreasing
    public GameObject roadPref_LeanR, roadPref_LeanL; //right and left lean roads
    public List<GameObject> hillsCount; //hill prefabs for level building
    public List<GameObject> obstaclesCount; //obstacle prefabs
    public List<GameObject> propsCount; //props prefabs
    [SerializeField]
    private Vector2 propsDistanceXDeltas;
    public List<GameObject> trafficCount; //traffic prefabs

    private List<GameObject> allRoadPeaces;
    private int roadCounter;

    // special options
    [SerializeField]
    bool hillyClimbyRoad; // sets hilly climby type of road

    //these options with boundaries between 0 and 100
    [Range(0, 100)]
    public int roadHardess; //sets probability of appearance of extreme roads, than amount of extreme roads  than more frequent levels
    [Range(0, 100)]
    public int hillsPercentage; //sets probability of appearance of gradually increasing/decreasing peaces of road
    [Range(0, 100)]
    public int traffic; // sets levels traffic value, than value than more traffic
    [Range(0, 100)]
    public int spoilers; // sets obstacle value, than value than more obstacle
    [Range(0, 100)]
    public int sideProps; // sets side props value

    int lastRoadTileIndex = -1;

    /// <summary>
    /// Hill tiles are forced down above this height and forced up below its negative.
    /// </summary>
    public int maxRoadHeight;

    bool hillBuilded = false;

    /// <summary>
    /// Number of counted repeats of one side's hard or extreme piece before the opposite extreme
    /// piece is forced.
    /// </summary>
    int maxExtremeRoadSidesCount = 3;

    Transform lastRoadTileEnd;

    private GameObject playerVehicle;

    [SerializeField]
    private float difficultyIncreaseTimeCounter;
    [SerializeField]
    private Vector2 hillsSideDistanceRange;
    [SerializeField]
    private Vector2 hillsScaleRange;
    [SerializeField]
    private float distanceToCreatenewRoadSegment;
    [SerializeField]
    private bool randomizedHills;

    private GameObject noWayBackObject;
    private GameObject firstCreatedTile;

    private int leftExtremeRoadCounter = 0;
    private int rightExtremeRoadCounter = 0;

    void Awake() {
        noWayBackObject = GameObject.Find("NoWayBack"); //if we have no way back road. find noWayBack object 
    }

	/// <summary>
	/// Call this before generation starts, because Update reads lastTile and this method sets it.
	/// </summary>
	public void initRoadGenerator(GameObject playerVehicle)
    {
        this.playerVehicle = playerVehicle;
       initRoadPeacesArray();
        loadingRoadPrefab = roadPref_Straight;//first road prefab will be a straight road 
        GameObject loadedTile = Instantiate(loadingRoadPrefab, lastRoadTilePosition, Quaternion.Euler(lastRoadTileEndRotation));//spawn it

        loadedTile.GetComponent<roadDestruction>().updatePlayerDriver(playerVehicle);//sets player vehicle that found the road, needed for destroying it after passing
        loadedTile.transform.localScale = new Vector3(roadGlobalScale, roadGlobalScale, roadGlobalScale); //set scale of the spawned road tile
        //road spawned
        lastTile = GameObject.Find("road_straight(Clone)");
        firstCreatedTile = lastTile;
        roadHardess = Mathf.Clamp(roadHardess, 0, 100); //sets boundaries for roads parameteres 
        Transform roadEndCoordsTransform = loadedTile.transform.Find("roadEndCoords"); //find object RoadendCoords for storing coordinates and rotation for next road spawn
        // Only the end position is taken here. The rotation stays at the field's value until the
        // next tile is made.
        lastRoadTilePosition = roadEndCoordsTransform.transform.position; //store coordinates and rotation for next road spawn
    }

    /// <summary>
    /// The order of this list matters. getProperRoadPeace finds the left and right hard and extreme
    /// pieces by their offsets from the end of the list (Count-1 to Count-4).
    /// </summary>
    private void initRoadPeacesArray()
    {
        allRoadPeaces = new List<GameObject>(); //init road peaces array for levels parameters

        allRoadPeaces.Add(roadPref_Straight); //first is straight road
        allRoadPeaces.Add(roadPrefR_Light);
        allRoadPeaces.Add(roadPrefL_Light);
        allRoadPeaces.Add(roadPrefR_Easy);
        allRoadPeaces.Add(roadPrefL_Easy);
        allRoadPeaces.Add(roadPrefR_Medium);
        allRoadPeaces.Add(roadPrefL_Medium);
        allRoadPeaces.Add(roadPrefR_Hard);
        allRoadPeaces.Add(roadPrefL_Hard);
        allRoadPeaces.Add(roadPrefR_Extreme);
        allRoadPeaces.Add(roadPrefL_Extreme);
    }

    //difficulty increase 
    void gameDifficultyCounter()
    {
        // Overshoot past the limit is dropped on reset. With 15 s and a traffic step of 10,
        // traffic 30 reaches 70 after 60 s, capped at 100.
        difficultyIncreaseTimeCounter += Time.deltaTime; //counting time
      
        if (difficultyIncreaseTimeCounter >= difficultyIncreaseInSeconds)
        { //if time reaches specified value
            difficultyIncreaseTimeCounter = 0f; //reset counter
            roadHardess += hardenessIncreaseStep; //increase road hardess
            roadHardess = roadHardess > 100 ? 100 : roadHardess;
            traffic += trafficIncreaseStep; //increase trafiic
            traffic = traffic > 100 ? 100 : traffic;
            // Raised by one step while that stays below maxHillsPercentage, otherwise set to it.
            hillsPercentage = hillsPercentage + hillsPercentageIncreaseStep < maxHillsPercentage ? hillsPercentage + hillsPercentageIncreaseStep : maxHillsPercentage; //increase hills percentage
        }
    }

    void Update()
    {
        //calc distance between last spawned road tile and my car driver
        if ((lastTile != null) && (playerVehicle != null))
        {
            // If either object is null, the distance from the last frame is reused.
            newTileToPlayerDist = Vector3.Distance(lastTile.transform.position, playerVehicle.transform.position);
        } 
        // At most one tile is placed per frame while the last tile is within range.
        if (newTileToPlayerDist < distanceToCreatenewRoadSegment) //if distance is below the specified value create new roadTile
        {
            // Integer division. For hillsPercentage 40, randomValue is 0..3 and the delta is 0..5,
            // and a hill is made when randomValue is larger. Below 10 the first range is empty and
            // returns 0, so no hill is made.
            int randomValue = UnityEngine.Random.Range(0, (hillsPercentage / 10)); //randomize value for achieving probability on hills occurences
            int upDownRandomValueDelta = UnityEngine.Random.Range(0, 10 - (hillsPercentage / 10));

            // Runs before the new tile is made, so the side hills attach to the previous tile.
            makeSideHills(); //making side hills

            if (randomValue > upDownRandomValueDelta)
            { //hills condition fulfiled
                hillBuilded = true; //this boolean variable just sets while building a hill
                int upDownRandomRoadSideRand = UnityEngine.Random.Range(0, 2);
                // The height limits override the coin toss. Above the limit the tile goes down,
                // below its negative it goes up.
                if (lastRoadTilePosition.y > maxRoadHeight)
                { //if this curr road peace
                    upDownRandomRoadSideRand = 0; //reaches max height
                }
                if (lastRoadTilePosition.y < -maxRoadHeight)
                {
                    upDownRandomRoadSideRand = 1;
                }
                if (upDownRandomRoadSideRand < 1)
                {
                    loadingRoadPrefab = roadPref_Down; //than next prefab is going to be gradient down
                }
                else
                {
                    loadingRoadPrefab = roadPref_Up; //than next prefab is going to be gradient up
                }
                makeRoadSegment(loadingRoadPrefab); //create new road tile
            }
            // Hill tiles get no obstacles or props and do not advance roadCounter.
            if (!hillBuilded)
            { //if not a hill built than do the procedure for choosing road type
                int roadPeaceIndex = getProperRoadPeace();// get index of the needed peace of road from the array
                // Any index at or past the end of the list skips this frame without placing a
                // tile.
                if (roadPeaceIndex >= allRoadPeaces.Count)
                {	
                    return; //if something went wrong return 
                }
                loadingRoadPrefab = allRoadPeaces[roadPeaceIndex];
                makeRoadSegment(loadingRoadPrefab); //create new road tile
                makeSpoilers();
                makeSideProps();
                roadCounter++; //global road counter
                // The counter only grows, so the start objects are destroyed once, on the tenth
                // non-hill tile.
                if (roadCounter == 10)
                {// after 10 road peaces passed delete noWayBack road prefab
                    if (noWayBackObject != null)
                    {
                        Destroy(noWayBackObject);
                    }
                    if(firstCreatedTile != null)
                    {
                        Destroy(firstCreatedTile);                      
                    }
                }
            }
        }
        // Reset every frame so the next frame chooses again.
        hillBuilded = false;
        gameDifficultyCounter(); //with time difficulty will be increased
    }

    //get road peace index
    int getProperRoadPeace()
    {
        int minRand = 0;
        int randomResult = UnityEngine.Random.Range(minRand, allRoadPeaces.Count);
        if (lastRoadTileIndex == randomResult)
        {
            // Count-1 and Count-3 are the left extreme and left hard pieces. Count-2 and Count-4
            // are the right ones. Counting only happens on a direct repeat of the previous index.
            if (randomResult == allRoadPeaces.Count - 1 || randomResult == allRoadPeaces.Count - 3) //if road extreme left or extreme right
            {   //creating counters for left and right extreme roads sides
                leftExtremeRoadCounter++; //for this extreme road
                if (leftExtremeRoadCounter >= maxExtremeRoadSidesCount)
                {
                    leftExtremeRoadCounter = 0;
                    randomResult = allRoadPeaces.Count - 2;
                    rightExtremeRoadCounter++;
                }
            }
            else if (randomResult == allRoadPeaces.Count - 2 || randomResult == allRoadPeaces.Count - 4)
            {
                rightExtremeRoadCounter++;
                if (rightExtremeRoadCounter >= maxExtremeRoadSidesCount)
                {
                    rightExtremeRoadCounter = 0;
                    randomResult = allRoadPeaces.Count - 1; //to the left
                    leftExtremeRoadCounter++;
                }
            }
        }
        else
        {
            // A different pick clears a side's counter only if the previous tile was that side's
            // extreme piece.
            if (lastRoadTileIndex == allRoadPeaces.Count - 1)
            {
                leftExtremeRoadCounter = 0; //if last was not the left extreme road zero left counter
            }
            else if (lastRoadTileIndex == allRoadPeaces.Count - 2)
            {
                rightExtremeRoadCounter = 0; //vise versa
            }
        }
        lastRoadTileIndex = randomResult;//at next road step save road prefab index as last
        return randomResult;
    }

    //road segment creation
    void makeRoadSegment(GameObject loadingRoadPrefab)
    {
        Vector3 position = lastRoadTilePosition;
		// Euler z is read as 0..360. Above 5 and below 180 a right-lean piece replaces the chosen
		// prefab, between 180 and 355 a left-lean piece does. Within 5 degrees of level the chosen
		// prefab is kept.
		if (lastTile.transform.root.eulerAngles.z > 5f & lastTile.transform.root.eulerAngles.z < 180f) { //if road is bank angle
			loadingRoadPrefab = roadPref_LeanR; // than create road peace leaning right
		}
		if (lastTile.transform.root.eulerAngles.z < 355f  & lastTile.transform.root.eulerAngles.z > 180f) {
			loadingRoadPrefab = roadPref_LeanL;
		}
        //current road position = last tile position 
        //current road rotatation = last tile rotation
        GameObject spawnedTile = Instantiate(loadingRoadPrefab, position, Quaternion.Euler(lastRoadTileEndRotation)); //spawn new road segment

        spawnedTile.isStatic = true;
        spawnedTile.transform.localScale = new Vector3(roadGlobalScale, roadGlobalScale, roadGlobalScale);//define scale. this case scale is equal to 1 
        spawnedTile.GetComponent<roadDestruction>().updatePlayerDriver(playerVehicle); //found player driver car for automatical road destruction

        lastRoadTileEnd = spawnedTile.transform.Find("roadEndCoords"); //found roadEndCoords object  
        lastRoadTilePosition = lastRoadTileEnd.transform.position; //now road segment position is equal road end coords
        lastRoadTileEndRotation = lastRoadTileEnd.transform.eulerAngles; //current last rotation is end coords rotation
        lastTile = spawnedTile; //current last tile === spawned road segment
        //traffic creation
        int randomForTraffic = UnityEngine.Random.Range(1, 101); //randistribution for traffic creation
        // Range(1, 101) yields 1..100, so traffic 0 never spawns a car and 100 always does.
        if (trafficCount.Count > 0 && randomForTraffic <= traffic) //traffic count more than 0 and randomValue less then or equal to = traffic value
        {
            int random = UnityEngine.Random.Range(0, 2);
            // position still holds the start of the new tile, not its end.
            position = new Vector3(position.x, (position.y + 2f), position.z); //set road segment y position + 2 meters
			int carRandomId = UnityEngine.Random.Range(0, trafficCount.Count);
            GameObject trafficCar = Instantiate(trafficCount[carRandomId], position, Quaternion.Euler(lastRoadTileEndRotation)); //create traffic car
            trafficCar.GetComponent<vehicleScript>().setPlayerObject(playerVehicle); //player driver fpr destroying when core reaches some distance to player
            // The car has no parent, so its local position equals its world position. The shift is
            // along world X whatever the road's heading.
            trafficCar.transform.position = new Vector3(trafficCar.transform.localPosition.x + 2f, trafficCar.transform.localPosition.y, trafficCar.transform.localPosition.z); //set spawn position of traffic car
            if (random > 0)
            {
                // Oncoming car: turned 180 degrees onto laneL1 and moved 4 more, a net -2 on X
                // from the tile start, against +2 for same-way cars.
                trafficCar.transform.rotation = Quaternion.Euler(trafficCar.transform.localEulerAngles.x, trafficCar.transform.localEulerAngles.y + 180f, trafficCar.transform.localEulerAngles.z);  // rotate 180 degree
                trafficCar.GetComponent<vehicleScript>().nameWP_GO = "laneL1"; //move to the left lane
                trafficCar.transform.position = new Vector3(trafficCar.transform.localPosition.x - 4f, trafficCar.transform.localPosition.y, trafficCar.transform.localPosition.z); //with random deltas

            }
            else
            {
                trafficCar.GetComponent<vehicleScript>().nameWP_GO = "laneR1";
            }
        }
    }

    //hills creation 
    void makeHill(int laneNumber)
    {
        Transform laneCoords1, laneCoords2, laneCoords3;
        if (laneNumber == 1)
        {
            laneCoords1 = lastTile.transform.Find("laneR1"); //right side hills creation
        }
        else
        {
            laneCoords1 = lastTile.transform.Find("laneL1"); //left side hills creation
        }
        Vector3 position = new Vector3(laneCoords1.position.x, laneCoords1.position.y, laneCoords1.position.z); //set hill spawn position  on ...coords
        int rand = UnityEngine.Random.Range(0, hillsCount.Count); //get random hill type
        GameObject hillGO = Instantiate(hillsCount[rand], position, Quaternion.Euler(lastRoadTileEndRotation)); //create hill

        //create 3 hills to make hill size big enough
        hillGO.isStatic = true;
        // Parented to the tile, so destroying the tile also destroys the hills.
        hillGO.transform.parent = lastTile.transform; //parent for hill == lastTile
        // The shift is in the hill's own space before its random spin, so it runs along the road's
        // right axis. With a range of (20,40) the right side gets 20..40 and the left side gets
        // -40..-20.
        hillGO.transform.Translate(Vector3.right * UnityEngine.Random.Range(laneNumber == 1 ? hillsSideDistanceRange.x : -hillsSideDistanceRange.x, laneNumber == 1 ? hillsSideDistanceRange.y : -hillsSideDistanceRange.y)); //set hill side distances
        hillGO.transform.Rotate(Vector3.up * UnityEngine.Random.Range(0, 360)); //rotate
        hillGO.transform.localScale = new Vector3(UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y)); //hills scale
        rand = UnityEngine.Random.Range(0, hillsCount.Count);
        GameObject hill2GO = Instantiate(hillsCount[rand], position, Quaternion.Euler(lastRoadTileEndRotation));
        hill2GO.isStatic = true;
        hill2GO.transform.parent = lastTile.transform; //parent for hill == lastTile
        hill2GO.transform.Translate(Vector3.right * UnityEngine.Random.Range(laneNumber == 1 ? hillsSideDistanceRange.x : -hillsSideDistanceRange.x, laneNumber == 1 ? hillsSideDistanceRange.y : -hillsSideDistanceRange.y)); //set hill side distances
        // The second and third copies are also pushed forward and back along the road by half the
        // side range.
        hill2GO.transform.Translate(new Vector3(0, 0, 1f) * UnityEngine.Random.Range(laneNumber == 1 ? hillsSideDistanceRange.x / 2f : -hillsSideDistanceRange.x / 2f, laneNumber == 1 ? hillsSideDistanceRange.y / 2f : -hillsSideDistanceRange.y / 2f)); //set hill side distances
        hill2GO.transform.Rotate(Vector3.up * UnityEngine.Random.Range(0, 360)); //rotate
        hill2GO.transform.localScale = new Vector3(UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y));

        rand = UnityEngine.Random.Range(0, hillsCount.Count);
        GameObject hill3GO = Instantiate(hillsCount[rand], position, Quaternion.Euler(lastRoadTileEndRotation));
        hill3GO.isStatic = true;
        hill3GO.transform.parent = lastTile.transform; //parent for hill == lastTile
        hill3GO.transform.Translate(Vector3.right * UnityEngine.Random.Range(laneNumber == 1 ? hillsSideDistanceRange.x : -hillsSideDistanceRange.x, laneNumber == 1 ? hillsSideDistanceRange.y : -hillsSideDistanceRange.y)); //set hill side distances
        hill3GO.transform.Translate(new Vector3(0, 0, -1f) * UnityEngine.Random.Range(laneNumber == 1 ? hillsSideDistanceRange.x / 2f : -hillsSideDistanceRange.x / 2f, laneNumber == 1 ? hillsSideDistanceRange.y / 2f : -hillsSideDistanceRange.y / 2f)); //set hill side distances
        hill3GO.transform.Rotate(Vector3.up * UnityEngine.Random.Range(0, 360)); //rotate
        hill3GO.transform.localScale = new Vector3(UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y), UnityEngine.Random.Range(hillsScaleRange.x, hillsScaleRange.y));
    }

    //make side hills for levels while moving
    void makeSideHills()
    {
        if (hillsCount.Count > 0)
        {
            if (randomizedHills)
            {
                // Values 7..9 go right and 0..6 go left, giving roughly 3 in 10 right and 7 in 10
                // left.
                int randomResult = UnityEngine.Random.Range(0, 10);
                if ((randomResult > 6) && (randomResult < 10)) //get random porb for the side hill creation
                {
                    makeHill(1); //create on the right side
                }
                else
                {
                    makeHill(-1); // create on the left side
                }
            }
            else
            {
                makeHill(1);
                makeHill(-1);
            }
        }
    }

    //#5 make spoiler
    void makeSpoilers()
    {
        if (obstaclesCount.Count > 0 && UnityEngine.Random.Range(1, 101) <= spoilers) //if count of obstacles > 0 and random percentage value less than spoilers value
        {
            Transform laneCoords;
            if (UnityEngine.Random.Range(0, 2) < 1)
            { //create obsatcle in lane 1 or lane 2
                laneCoords = lastTile.transform.Find("laneL1");
            }
            else
            {
                laneCoords = lastTile.transform.Find("laneR1");
            }
            Vector3 position = new Vector3(laneCoords.position.x, laneCoords.position.y + 5f, laneCoords.position.z);
            int rand = UnityEngine.Random.Range(0, obstaclesCount.Count); //random obstacle spawn
            GameObject spoilerGO = Instantiate(obstaclesCount[rand], position, Quaternion.Euler(lastRoadTileEndRotation));
            spoilerGO.transform.parent = lastTile.transform; //parent for this obstacle == lastTile
            // Self-space move, so it adds to the 5 above and sits about 7 above the lane along the
            // tile's up axis.
            spoilerGO.transform.Translate(Vector3.up * 2); // move up for 2 meters to make it visible
        }
    }

    //make side props 
    void makeSideProps()
    {
        if (propsCount.Count > 0 && UnityEngine.Random.Range(1, 101) <= sideProps)
        {
            Transform laneCoords;
            laneCoords = lastTile.transform.Find("laneR1"); //found lane
            Vector3 position = new Vector3(laneCoords.position.x, laneCoords.position.y, laneCoords.position.z);
            int rand = UnityEngine.Random.Range(0, propsCount.Count);
            GameObject propGO = Instantiate(propsCount[rand], position, Quaternion.Euler(lastRoadTileEndRotation));
            propGO.transform.parent = lastTile.transform;
            propGO.isStatic = true;
            // With deltas of (5,10) the prop lands 5..10 to the right or 5..10 to the left of the
            // lane.
            if (UnityEngine.Random.Range(0, 2) < 1)
            { //random props deltas in both sides
                propGO.transform.Translate(Vector3.right * UnityEngine.Random.Range(propsDistanceXDeltas.x, propsDistanceXDeltas.y));
            }
            else
            {
                propGO.transform.Translate(Vector3.right * UnityEngine.Random.Range(-propsDistanceXDeltas.x, -propsDistanceXDeltas.y));
            }
        }
    }

    private void setPlayerVehicle(GameObject playerVehicle)
    {
        this.playerVehicle = playerVehicle;
    }
}
