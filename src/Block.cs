using UnityEngine;
using UnityEngine.Events;

public class Block : MonoBehaviour {

	//Make BlockState not visible in the inspector
	[HideInInspector]
	public enum BlockState
	{
		NOT_USED,
		MOVING,
		FALLING,
		DISABLED,
		STARTING_BASE
	};

	[HideInInspector]
	public enum UsedBlockState
	{
		FIT,
		PERFECT_FIT,
		FELL
	};

	//UnityEvent that comes with a usedBlockState and the spawnable area gameobject
	public class UsedBlockEvent : UnityEvent<UsedBlockState, GameObject>
	{

    }

    public class GameObjectEvent : UnityEvent<GameObject>
	{

	}

	public struct BlockPoints
	{
		public Vector3 Size;
		public Vector3 TopCenter;
		public Vector3 BottomCenter;
		public Vector3 Point1;
		public Vector3 Point2;
		public Vector3 Point3;
		public Vector3 Point4;
		public Vector3 Point5;
		public Vector3 Point6;
		public Vector3 Point7;
		public Vector3 Point8;
	}

	//the state the block is in
	public BlockState blockState;

	//max scale the block can get to
	public float maxScale = 3f;

	//Is this block the first visible block?
	public bool isStartingBase = false;

    //Event that gets triggered when the block is used
    public UsedBlockEvent BlockUsed = new UsedBlockEvent();

	//Event that gets triggered when a block gameobject is spawned
	public GameObjectEvent BlockSpawned = new GameObjectEvent();

	//the block that is used when there is a block falling
	public GameObject fallingBlockPrefab;

	//the borders that shine when the player places a block perfectly on top of another
	public GameObject Border;

	//block variables
	private float sizeX = 1f;
	private float sizeZ = 1f;
	private float _blockSpeed = 3f;
	private bool _isLeft = true;

	//rotation direction when the block falls
	private int direction = -1;

	private Rigidbody _RB;
	private BoxCollider _Collider;

	//the state of the block when it is used
	private UsedBlockState usedBlockState;

	//movement timer
	private float time;
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
	private Transform previousBlockTransform;

	//falling block variables
	private GameObject FallingBlock;
	private Vector3 fallingBlockSize;
	private Vector3 fallingBlockPosition;
	private bool blockFell = false;

	public ColorManager.HSVColor blockColor;
	
	private Renderer renderer;
	
	private float fallingBlockTextureOffset;
	
	private Texture topLeftTexture;
	private Texture topRightTexture;
	private Texture sideLeftTexture;
	private Texture sideRightTexture;
	
	private GameObject spawnableArea;
	private bool debugArea = false;

	public BlockPoints blockPoints;
	public BlockPoints previousBlockPoints;
	
	// Use this for initialization
	void Awake () {
		//cache objects to increase performance
		_RB = gameObject.GetComponent<Rigidbody>();
		_RB.isKinematic = true;
		_Collider = gameObject.GetComponent<BoxCollider>();
		
		blockPoints = new BlockPoints();
		GetPoints();
		
		renderer = GetComponent<Renderer>();
		
		//update the state if the startingBase is set to true in the inspector
		if (isStartingBase)
			blockState = BlockState.STARTING_BASE;

		spawnableArea = new GameObject();
		
		if (WeatherRandomizer.WeatherState == WeatherRandomizer.Weather.RAINY)
		{
			transform.GetChild(0).gameObject.SetActive(true);
		}
	}
	
	public void PlaceBlock(Texture topLeftText, Texture topRightText, Texture sideLeftText, Texture sideRightText, float height, Transform lastBlockTransform,
                            BlockPoints prevBlockPoints, ColorManager.HSVColor previousColor, float blockSpeed = 1f, bool isLeft = true)
    {
		topLeftTexture = topLeftText;
		topRightTexture = topRightText;
		sideLeftTexture = sideLeftText;
		sideRightTexture = sideRightText;
		
		_isLeft = isLeft;

		previousBlockPoints = prevBlockPoints;

		//if the block is in the inner loop
		if (isLeft)
		{
            //initialize block size, size remains the same in this case
            //match position to previous block
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
			gameObject.transform.position = new Vector3(lastBlockTransform.position.x, height, lastBlockTransform.position.z + 4.5f);
			//initialize block position, the new block will be moved in the opposite direction of the previous block
			gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

			startPosition = gameObject.transform.position;
			endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 9f);

			
			renderer.materials[0].SetTexture("_MainTex", topLeftTexture);
			renderer.materials[1].SetTexture("_MainTex", sideLeftTexture);
			renderer.materials[2].SetTexture("_MainTex", sideRightTexture);

        }
        //if the block is in the left outer loop
        else
		{

            //initialize block data for this type of block
            //match position to previous block
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
			gameObject.transform.position = new Vector3(lastBlockTransform.position.x + 4.5f, height, lastBlockTransform.position.z);
			//initialize block position, the new block will be moved in the opposite direction of the previous block
			gameObject.transform.localEulerAngles = new Vector3(0, 90, 0);

			startPosition = gameObject.transform.position;
			endPosition = new Vector3(startPosition.x - 9f, startPosition.y, startPosition.z);

			
			renderer.materials[0].SetTexture("_MainTex", topRightTexture);
			renderer.materials[1].SetTexture("_MainTex", sideRightTexture);
			renderer.materials[2].SetTexture("_MainTex", sideLeftTexture);

        }

        //set the block state to MOVING when it is placed
        blockState = BlockState.MOVING;
		_blockSpeed = blockSpeed;
		
		time = 0f;
		
		
		//colors
		blockColor = ColorManager.randomColorFromPrevious(previousColor.H, previousColor.S, previousColor.V, 0.08f);
		
		if (GameManager.instance.useColors)
		{
			renderer.materials[1].SetColor("_Color", ColorManager.HSVToRGB(blockColor.H, blockColor.S / 2f, blockColor.V * 1.2f));
			renderer.materials[2].SetColor("_Color", ColorManager.HSVToRGB(blockColor.H, blockColor.S / 2f, blockColor.V * 1.2f));
		}
			

		//a game object has been spawned and we need to give it things like emojis
		BlockSpawned.Invoke(gameObject);
		
		//trigger the event for the child spawnableAreas as well
		BlockSpawned.Invoke(spawnableArea);
	}

	//update handles animations, FixedUpdate does physics
	void FixedUpdate()
    {
		//edit moving part of the block using new position but the current adjacent point
		if (blockState == BlockState.MOVING)
		{
			moveBlock(_isLeft);
		}
	}

	//handle movement back and forth
	void moveBlock(bool isLeft)
    {
        //increment time
        time += Time.fixedDeltaTime;

		//if we are moving along the z axis
		if (isLeft)
		{
			//causes the block to ping pong back and forth between positions
			transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(startPosition.z, startPosition.z - 9f, Mathf.PingPong(time * _blockSpeed, 1)));
		}
		//the block is moving along the x axis
		else
		{
			//causes the block to ping pong back and forth between positions
			transform.position = new Vector3(Mathf.Lerp(startPosition.x, startPosition.x - 9f, Mathf.PingPong(time * _blockSpeed, 1)), transform.position.y, transform.position.z);
		}
	}

	//update the state of the block
	public void SetState(BlockState state)
    {
        blockState = state;

        //if the block has fallen then call CheckBLockPosition()
        if (state == BlockState.FALLING)
        {
			GetPoints();
            CheckBlockPosition();
        }
    }

	//called when the player stops the movement of the block, checks how the block fits with the previous block
	private void CheckBlockPosition()
    {
        float maxOffset;
        float centerOffset;

		//if going towards the left
		if (_isLeft)
		{
			maxOffset = previousBlockPoints.Size.z / 2 + blockPoints.Size.z / 2;
			centerOffset = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
		}
		else
		{
			maxOffset = previousBlockPoints.Size.x / 2 + blockPoints.Size.x / 2;
			centerOffset = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
		}

		//if the block falls off the previous one
		if (Mathf.Abs(centerOffset) > maxOffset)
        {
            _RB.isKinematic = false;
            _RB.useGravity = true;
            usedBlockState = UsedBlockState.FELL;
        }
        //if the placement is perfect (within 0.15 of a grid unit)
        else if (Mathf.Abs(centerOffset) <= 0.15f && blockPoints.Size.z > 0.15f)
		{
			//Snap
			transform.position = new Vector3(previousBlockPoints.TopCenter.x, transform.position.y, previousBlockPoints.TopCenter.z);
			//Show Border
			Border.SetActive(true);

			//store value for use later
			usedBlockState = UsedBlockState.PERFECT_FIT;
		}
        //the block partly fits, the overhanging part is cut off and falls
        else
        {
			//if the block is traveling along the z axis
			if (_isLeft)
            {
                //if the block overlaps on the right side (if we are traveling right, it is the left side, if vice-versa)
                if (centerOffset > 0)
                {
                    float newSize = previousBlockPoints.Point4.z - blockPoints.Point3.z;

                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - newSize);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z + (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newSize);
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z - (newSize / 2));

                    //Texture offset for prefab
                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);

                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, newSize, 1f, true);

                    fallingBlockTextureOffset = 0;

					spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 1);
				}
                //if the block overlaps on the left side (if we are traveling right, it is the right side, if vice-versa)
                else
                {
                    float newSize = blockPoints.Point4.z - previousBlockPoints.Point3.z;

                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - newSize);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z - (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newSize);
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z + (newSize / 2));

                    //Texture offset for prefab
                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);

                    fallingBlockTextureOffset = (newSize / 3);

                    //remove the offsets on the current block
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0f, 0f, 0f, false);

					spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 2);
				}

				//Create prefab
				FallingBlock = Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);

				//Setting Scale for prefab
				FallingBlock.transform.localScale = fallingBlockSize;

				//Send all textures to FallingBlock
				FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", topLeftTexture);
				FallingBlock.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", sideLeftTexture);
				FallingBlock.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", sideRightTexture);

				//scale the texture according to the new lengths
				FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3, 1);
				FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3, 1);
			}
			//if the block is traveling up or down
			else
            {
                //if the block overlaps on the top side (if we are traveling right, it is the bottom side, if vice-versa)
                //this side is considered the up side, confusing yes? 
                //think of it this way, if the previous block is (x == -9 && z == 0) then the top is (-12, 0)
                //the ups and downs are not z or x coordinates, but rather pixel values, if that makes any sense?
                if (centerOffset > 0)
                {
					float newSize = previousBlockPoints.Point2.x - blockPoints.Point3.x;

                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - newSize);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point2.x + (fallingBlockSize.z / 2), transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newSize);
                    transform.position = new Vector3(previousBlockPoints.Point2.x - (newSize / 2), transform.position.y, transform.position.z);

                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);

                    fallingBlockTextureOffset = 0;

                    //remove the offsets on the current block
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0f, 0f, 0f, false);

					spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 3);
				}
                //if the block overlaps on the bottom side (if we are traveling right, it is the top side, if vice-versa)
                //this time, the bottom is considered the down side (look above)
                else
                {
					float newSize = blockPoints.Point2.x - previousBlockPoints.Point3.x;

                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - newSize);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point3.x - (fallingBlockSize.z / 2), transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newSize);
                    transform.position = new Vector3(previousBlockPoints.Point3.x + (newSize / 2), transform.position.y, transform.position.z);

                    //Texture offset for prefab
                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);

                    //animate the textures to properly fit with the falling block
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, newSize, 1f, true);

                    fallingBlockTextureOffset = (newSize / 3);

					spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 4);
				}

				//Create prefab and rotate
				FallingBlock = Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);
				FallingBlock.transform.localEulerAngles = new Vector3(0, 90, 0);

				//Setting Scale for prefab
				FallingBlock.transform.localScale = fallingBlockSize;

				//Send all textures to FallingBlock
				FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", topRightTexture);
				FallingBlock.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", sideRightTexture);
				FallingBlock.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", sideLeftTexture);

				//Sets scale for side textures
				FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3, 1);
				FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3, 1);
			}

            //Colors
            if (GameManager.instance.useColors)
            {
                FallingBlock.GetComponent<Renderer>().materials[1].SetColor("_Color", ColorManager.HSVToRGB(blockColor.H, blockColor.S / 2f, blockColor.V * 1.2f));
                FallingBlock.GetComponent<Renderer>().materials[2].SetColor("_Color", ColorManager.HSVToRGB(blockColor.H, blockColor.S / 2f, blockColor.V * 1.2f));

            }

            FallingBlock.GetComponent<Renderer>().materials[0].mainTextureOffset = new Vector2(FallingBlock.GetComponent<Renderer>().materials[0].mainTextureOffset.x, fallingBlockTextureOffset);

			//a game object has been spawned and we need to give it things like emojis
			BlockSpawned.Invoke(FallingBlock);
			usedBlockState = UsedBlockState.FIT;
        }
		
		//we have to update the points on the block because of the rescale
		GetPoints();

        //Invoke the BlockUsed UnityEvent
        BlockUsed.Invoke(usedBlockState, spawnableArea);
	}
	
	//resizes the block into a larger area
	public bool Resize()
    {
		bool notMax = true;
	
        //get the x and z values
        float sizeX = transform.localScale.x;
        float sizeZ = transform.localScale.z;

        //increase the size by 10%
        sizeX += sizeX * 0.1f;
        sizeZ += sizeZ * 0.1f;

        //if the x exceeds the max value then just set it to the max value
        if (sizeX >= maxScale)
        {
            sizeX = maxScale;
        }

        //if the z exceeds the max value then just set it to the max value
        if (sizeZ >= maxScale)
        {
            sizeZ = maxScale;
        }

        //if the current size of the block is the max size
        if (sizeX == maxScale && sizeZ == maxScale)
		{
			notMax = false;
		}

        //update the scale of the block globally
        transform.localScale = new Vector3(sizeX, transform.localScale.y, sizeZ);
		
		//we have to update the points on the block because of the rescale
		GetPoints();

		return notMax;
	}

	//function that will save all the points of the block for later checks
	public void GetPoints()
	{
		//in case of resize, we reset the _Collider in case it has changed
		if (_Collider == null)
		{
			_Collider = gameObject.GetComponent<BoxCollider>();
		}

		//add all the points to the point array
		blockPoints.Size = _Collider.bounds.size;																			// point 0
		blockPoints.TopCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.max.y, _Collider.bounds.center.z);	// point 1
		blockPoints.BottomCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.min.y, _Collider.bounds.center.z);// point 2
		blockPoints.Point7 = _Collider.bounds.min;																			// point 3
		blockPoints.Point1 = _Collider.bounds.max;																			// point 4
		blockPoints.Point8 = new Vector3(blockPoints.Point7.x, blockPoints.Point7.y, blockPoints.Point1.z);					// point 5
		blockPoints.Point3 = new Vector3(blockPoints.Point7.x, blockPoints.Point1.y, blockPoints.Point7.z);					// point 6
		blockPoints.Point6 = new Vector3(blockPoints.Point1.x, blockPoints.Point7.y, blockPoints.Point7.z);					// point 7
		blockPoints.Point4 = new Vector3(blockPoints.Point7.x, blockPoints.Point1.y, blockPoints.Point1.z);					// point 8
		blockPoints.Point5 = new Vector3(blockPoints.Point1.x, blockPoints.Point7.y, blockPoints.Point1.z);					// point 9
		blockPoints.Point2 = new Vector3(blockPoints.Point1.x, blockPoints.Point1.y, blockPoints.Point7.z);					// point 10
	}
	
	//so we can visualize the points on the block gizmos
	private void DrawLines()
    {
		//color of the lines to be draw (right now they are green)
		Color lineColor = Color.green;
		
		//draw all the lines
		Debug.DrawLine(blockPoints.Point4, blockPoints.Point1, lineColor);
		Debug.DrawLine(blockPoints.Point1, blockPoints.Point2, lineColor);
		Debug.DrawLine(blockPoints.Point2, blockPoints.Point3, lineColor);
		Debug.DrawLine(blockPoints.Point3, blockPoints.Point4, lineColor);
		Debug.DrawLine(blockPoints.Point8, blockPoints.Point5, lineColor);
		Debug.DrawLine(blockPoints.Point5, blockPoints.Point6, lineColor);
		Debug.DrawLine(blockPoints.Point6, blockPoints.Point7, lineColor);
		Debug.DrawLine(blockPoints.Point7, blockPoints.Point8, lineColor);
		Debug.DrawLine(blockPoints.Point4, blockPoints.Point8, Color.red);
		Debug.DrawLine(blockPoints.Point1, blockPoints.Point5, lineColor);
		Debug.DrawLine(blockPoints.Point2, blockPoints.Point6, Color.blue);
		Debug.DrawLine(blockPoints.Point3, blockPoints.Point7, lineColor);
	}
	
	private void ShowBorder()
    {
		
	}

	public GameObject CheckForProp(BlockPoints bottomBlock, BlockPoints topBlock, int _case = 1)
    {
        if (_case < 1 || _case > 4)
        {
            Debug.LogError(_case + " is not a valid option, value must be between 1 and 4!");
            return spawnableArea;
        }

		float width = 0;

		Vector3 center = Vector3.zero;
		Vector3 size = Vector3.zero;
		
		if (_case == 1)
		{
			//the width will be the distance between the top block point 6 (pointing right) and the bottom block's point 2 (pointing up)
			width = Vector3.Distance(topBlock.Point6, bottomBlock.Point2);
			
			if (width > .3f)
			{
				//spawnableArea
				size = new Vector3(topBlock.Size.x, 1, width);
				center = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point3.z + size.z / 2);

				debugArea = true;
			}
		}
		else if (_case == 2)
		{
			//here the point order is switched around so we can get the opposite point
			width = Vector3.Distance(bottomBlock.Point1, topBlock.Point5);

			if (width > .3f)
			{
				//spawnableArea
				size = new Vector3(topBlock.Size.x, 1, width);
				center = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point4.z - size.z / 2);

				debugArea = true;
			}
		}
		else if (_case == 3)
		{
			width = Vector3.Distance(topBlock.Point7, bottomBlock.Point3);

			if (width > .3f)
			{
				//spawnableArea
				size = new Vector3(width, 1, topBlock.Size.z);
				center = new Vector3(bottomBlock.Point3.x + size.x / 2, topBlock.BottomCenter.y, topBlock.TopCenter.z);

				debugArea = true;
			}
		}
		else if (_case == 4)
		{
			width = Vector3.Distance(bottomBlock.Point2, topBlock.Point6);

			if (width > .3f)
			{
				//spawnableArea
				size = new Vector3(width, 1, topBlock.Size.z);
				center = new Vector3(topBlock.Point6.x + size.x / 2, topBlock.BottomCenter.y, topBlock.TopCenter.z);

				debugArea = true;
			}
		}
		
		spawnableArea.transform.position = center;
		spawnableArea.transform.localScale = size;

		return spawnableArea;
	}
	
	private void DrawSpawnAreaDebug()
	{
		if (spawnableArea != null)
		{
			Debug.DrawLine(new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2),
				new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);

			Debug.DrawLine(new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2),
				new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);
		}
		else
		{
			debugArea = false;
		}
	}
}
