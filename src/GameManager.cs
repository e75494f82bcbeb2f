/*
 * Runs one round of a block-stacking game on top of the VeltenixFlow state flow: play spawns a
 * moving block, a left click in Update drops it, and the block's BlockUsed event calls SpawnNext,
 * which scores, moves the camera and spawns the next block until one falls. A fall zooms the
 * camera out if needed, then InvokeDie schedules a screenshot and the finish event. reset restores
 * counters, camera, the high-score marker and the base and tower textures from the chosen
 * StackCharacter, and stores the textures SpawnBlock passes to every new block. Spawned blocks are
 * collected through BlockSpawned so reset can destroy them, and PropSpaceAvailable hands free
 * areas on the stack to listeners such as PropSpawner.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : VeltenixFlowImplementation
{
    public static GameManager instance; //This class is Singleton    

    /// <summary>
    /// Orthographic size the main camera is set back to on each reset.
    /// </summary>
    public float initOrtoSize = 5.8f;

    /// <summary>
    /// Speed of the first block after a reset; each spawn then adds speedIncreaseRate to the speed
    /// used by the next block.
    /// </summary>
    public float startBlockSpeed = 0.5f;

    public float speedIncreaseRate = 0.003f;

    /// <summary>
    /// Duration in seconds of each of the two background color tweens, bottom then top.
    /// </summary>
    public float backgroundChangeSpeed = 2f;

    /// <summary>
    /// When false, Awake and the first spawn leave the base and tower material colors unchanged.
    /// </summary>
    public bool useColors = true;

    /// <summary>
    /// Set true by play and revive, and false by reset and die.
    /// </summary>
    [HideInInspector]
    public bool playing;

    public Camera MainCamera;
    public bool debugMode;

    public GameObject blockPrefab;
    public GameObject startingBase;
    public GameObject[] startingTower;
    public GameObject ArrowEffect;
    public GameObject highscoreMarkPlacer;

    public float currentHighscore;

    public Camera backgroundCamera;
    public Camera UICamera;

    private GameObject activeBlock; //Block the user will use next
    /// <summary>
    /// Block the active one is placed against; starts as startingBase and then becomes each settled
    /// block.
    /// </summary>
    private GameObject previousBlock;

    private float blockSpeed = 0.5f;
    private int placedBlocks;
    /// <summary>
    /// World y at which the next block is placed; starts one block height above the base and grows
    /// by _BlockHeight per placed block.
    /// </summary>
    private float currentHeight;
    /// <summary>
    /// Makes SpawnBlock use startingBase as the previous block; set back to true by reset.
    /// </summary>
    private bool firstBlock = true;
    private bool blockFell = false;

    /// <summary>
    /// Side passed to the next spawned block; flipped after every spawn and set to false on reset,
    /// so sides alternate starting with false.
    /// </summary>
    private bool _isLeft = false;
    /// <summary>
    /// Count of consecutive PERFECT_FIT placements; drives the combo sprite, arrow effect, block
    /// resize and perfect sound.
    /// </summary>
    private int perfectStreak = 0;

    /// <summary>
    /// Offset from the previous block to the one just placed, used to shift the camera in x and z.
    /// </summary>
    private Vector3 blockPosDiff = Vector3.one;

    /// <summary>
    /// Every block reported through BlockSpawned; a new list is made in play and its blocks are
    /// destroyed in reset.
    /// </summary>
    List<GameObject> blocksToRemove;

    private SmoothMoveTo smoothMoveTo;

    private Vector3 camStartPos;
    private ColorManager.HSVColor startingColor;
    private ColorManager.HSVColor previousBlockColor;

    /// <summary>
    /// Target of the background color methods.
    /// </summary>
    private GameObject Background;
 
    private ArrowEffect _arrowEffect;

    /// <summary>
    /// Result of the last Block.Resize call, read by PlayBlockAudio to add the resize sound.
    /// </summary>
    private bool resized = false;
    /// <summary>
    /// Keeps the high-score effects to one time per game.
    /// </summary>
    private bool brokeHighscore = false;

    private bool firstReset = true;

    /// <summary>
    /// Counts reset calls; the state restore is skipped only on the second call (value 1), and the
    /// weather changes with false on the first call and true on later ones.
    /// </summary>
    private int firstResetAmount = 0;

    /// <summary>
    /// Texture offset of the last placed block, handed to the next block so its texture continues.
    /// </summary>
    private Vector2 prevOffset = Vector2.zero;

    private Texture selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture;

    public Animator comboAnim;
    public SpriteRenderer ComboMul;
    public Sprite[] comboNumbs;
    public Animator gemAnim;
    public Animator worker;
    public Animator gemLabel;
    public Sprite oneGem;
    public Sprite twoGem;
    /// <summary>
    /// Height of one block layer; overwritten in Awake with the starting base's y scale.
    /// </summary>
    private float _BlockHeight = 0.5f;

    public class PropEvent : UnityEngine.Events.UnityEvent<GameObject> { }
    /// <summary>
    /// Raised at the end of SpawnNext with the free area on top of the stack, only when its scale
    /// is not zero.
    /// </summary>
    public PropEvent PropSpaceAvailable = new PropEvent();

    /// <summary>
    /// Raised at the end of reset, after the state has been restored; PropSpawner clears its props
    /// on it.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnReset = new UnityEngine.Events.UnityEvent();

    public override void Awake()
    {
        instance = this;

        //veltenix flow initialization
        base.Awake();

        smoothMoveTo = MainCamera.GetComponent<SmoothMoveTo>();

        camStartPos = MainCamera.transform.position;

        //Generate the starting color
        startingColor = new ColorManager.HSVColor();
        // Hue may be anything, saturation is 0.3 to 0.5 and value 0.75 to 1; the tower colors step
        // the value down from here.
        startingColor = ColorManager.newHSVColor(Random.Range(0f, 1f),
            Random.Range(0.3f, 0.5f),
            Random.Range(0.75f, 1f));

        if (useColors)
        {
            //Set the color of the starting based on the "parent" color
            startingBase.GetComponent<Renderer>().materials[1].SetColor("_Color",
                ColorManager.HSVToRGB(startingColor.H, startingColor.S, startingColor.V));
            startingBase.GetComponent<Renderer>().materials[2].SetColor("_Color",
                ColorManager.HSVToRGB(startingColor.H, startingColor.S, startingColor.V));

            // With step 0.03, tower piece i gets value V - 0.03 * (i + 1), so each later piece is
            // a little darker than the one before.
            SetStartingTowerColors(0.03f);
        }

        _arrowEffect = ArrowEffect.GetComponent<ArrowEffect>();

        // Looked up by hierarchy path, so renaming BackgroundCamera or its Background child leaves
        // the color methods without a target.
        Background = GameObject.Find("BackgroundCamera/Background");        

        Audio.instance.playName("intro");

        // All block height math uses the base's y scale read here.
        _BlockHeight = startingBase.transform.localScale.y;
    }

    //This is called by VeltenixFlow when it enters on the play state.
    //You should change variables here that have to reset when a new game starts.
    public override void play()
    {
        //Start the game
        playing = true;

        //spawn the block
        blocksToRemove = new List<GameObject>();
        // _isLeft is false after reset, so the first block of every game comes from the same side.
        SpawnBlock(_isLeft);

        Audio.instance.playName("play_game");

    }


    /// <summary>
    /// Resets the specified character.
    /// When this is called all is already reset so if there's no characters to reset you're free to delete this method or 
    /// leave it as it is.
    /// </summary>
    /// <param name="character">Character.</param>
    public override void reset(Character character)
    {
        // The explicit cast throws if the flow passes a Character that is not a StackCharacter.
        StackCharacter characterReference = (StackCharacter)character;
        if (firstResetAmount == 0 || firstResetAmount > 1)
        {
            playing = false;
            firstBlock = true;
            placedBlocks = 0;
            currentHeight = 0;
            blockFell = false;
            perfectStreak = 0;

            blockSpeed = startBlockSpeed;
            // Camera position and size go back to their start values directly, without
            // SmoothMoveTo.
            MainCamera.transform.position = camStartPos;
            MainCamera.orthographicSize = initOrtoSize;
            RemoveAllBlocks();
            currentHighscore = SaveGameSystem.instance.getHighScore();

            if (currentHighscore != 0)
            {
                // Each placed block adds one point and one layer, so the marker sits at score
                // times block height; with height 0.5 a high score of 20 puts it at 10. A zero
                // high score places no marker.
                highscoreMarkPlacer.GetComponent<HighscoreMarker>().PlaceMarker(currentHighscore * _BlockHeight);
            }

            brokeHighscore = false;

            prevOffset = Vector2.zero;

            if (firstResetAmount <= 1)
            {
                MainCamera.GetComponent<WeatherRandomizer>().ChangeWeather(false);
            }
            else
            {
                MainCamera.GetComponent<WeatherRandomizer>().ChangeWeather(true);
            }
        }
        firstResetAmount++;

        // A character without TopLeftTexture gets null textures on the base and tower; the
        // selected texture fields keep their last values.
        if (characterReference.TopLeftTexture != null)
        {
            selectedTopLeftTexture = characterReference.TopLeftTexture;
            selectedTopRightTexture = characterReference.TopRightTexture;
            selectedSideRightTexture = characterReference.SideRightTexture;
            selectedSideLeftTexture = characterReference.SideLeftTexture;

            // Material 0 takes the top texture and materials 1 and 2 the side textures, the same
            // slots whose colors Awake sets.
            startingBase.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", selectedTopLeftTexture);
            startingBase.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", selectedSideLeftTexture);
            startingBase.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", selectedSideRightTexture);

            SetStartingTowerTextures(selectedSideLeftTexture, selectedSideRightTexture);
        }
        else
        {
            startingBase.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", null);
            startingBase.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", null);
            startingBase.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", null);

            SetStartingTowerTextures(null, null);
        }

        // Base goes back to a fixed 3 x 0.75 x 3 at the origin, undoing any growth GrowLastBlock
        // gave it during the last game.
        startingBase.transform.localScale = new Vector3(3, 0.75f, 3);
        startingBase.transform.position = Vector3.zero;

        //Notify VeltenixFlow
        eventResetReady.Invoke();
        _isLeft = false;
        OnReset.Invoke();
    }

    /// <summary>
    /// Revive the user. Called after the user has finished to watch an interstitial.
    /// </summary>
    public override void revive()
    {
        //This will start the game again
        playing = true;
    }

    public override void switchSound(bool state)
    {
    }

    /// <summary>
    /// A left click drops the active block only while its state is MOVING, so clicks at any other
    /// time do nothing.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && activeBlock != null && activeBlock.GetComponent<Block>().blockState == Block.BlockState.MOVING)
        {
            activeBlock.GetComponent<Block>().SetState(Block.BlockState.FALLING);
        }
    }

    /// <summary>
    /// Creates the next moving block above previousBlock and subscribes AddToBlockList and
    /// SpawnNext to its events; the first call of a game uses startingBase and startingColor, later
    /// calls disable the last active block and carry its color and texture offset forward.
    /// </summary>
    private void SpawnBlock(bool isLeft)
    {
        if (firstBlock) //Spawn the first block, on top of the starting base
        {
            firstBlock = false;
            previousBlock = startingBase;
            // Refreshes the base's blockPoints, which PlaceBlock reads below.
            previousBlock.GetComponent<Block>().GetPoints();

            previousBlockColor = startingColor;


            if (useColors)
            {
                previousBlock.GetComponent<Renderer>().materials[1].SetColor("_Color",
                    ColorManager.HSVToRGB(startingColor.H,
                    startingColor.S, startingColor.V));                    
                previousBlock.GetComponent<Renderer>().materials[2].SetColor("_Color",
                    ColorManager.HSVToRGB(startingColor.H,
                    startingColor.S, startingColor.V));
            }                

            activeBlock = Instantiate(blockPrefab);

            // The first layer sits one block height above the base; later calls use currentHeight
            // as advanced by SpawnNext.
            currentHeight = previousBlock.transform.position.y + _BlockHeight;

            activeBlock.GetComponent<Block>().BlockSpawned.AddListener(AddToBlockList);

            //This function activate spawns the "moving" bar on top of the starting cube.            
            activeBlock.GetComponent<Block>().PlaceBlock(selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture,
                currentHeight, previousBlock.transform, previousBlock.GetComponent<Block>().blockPoints, previousBlockColor, blockSpeed, isLeft);

            // The first block starts with zero texture offset; later blocks continue from
            // prevOffset.
            activeBlock.GetComponent<TextureScaler>().SetInitialOffset(0, 0, isLeft);
        }
        else
        {
            //This set the previous block as unclickable and get his position, height and size
            //and based on his size, position and base, the active block will grow or be destroyed up to his size
            activeBlock.GetComponent<Block>().SetState(Block.BlockState.DISABLED);
            previousBlock = activeBlock;
            previousBlockColor = previousBlock.GetComponent<Block>().blockColor;
            prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();

            activeBlock = Instantiate(blockPrefab);

            activeBlock.GetComponent<Block>().BlockSpawned.AddListener(AddToBlockList);

            activeBlock.GetComponent<Block>().PlaceBlock(selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture,
                currentHeight, previousBlock.transform, previousBlock.GetComponent<Block>().blockPoints, previousBlockColor, blockSpeed, isLeft);

            activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);
        }

        // Speed grows after each spawn, so with the defaults the tenth block of a game moves at
        // 0.5 + 9 * 0.003 = 0.527.
        _isLeft = !_isLeft;
        blockSpeed += speedIncreaseRate;

        activeBlock.GetComponent<Block>().BlockUsed.AddListener(SpawnNext);

    }

    /// <summary>
    /// Handles a dropped block: a fall ends the game after an optional camera zoom, any other
    /// result scores, moves the camera, updates the perfect streak and spawns the next block; both
    /// paths then play a sound and offer the free area to prop listeners.
    /// </summary>
    private void SpawnNext(Block.UsedBlockState usedBlockState, GameObject spawnableArea)
    {
        Block newBlockComponent = activeBlock.GetComponent<Block>();

        // Listeners are removed first so later events from this block no longer reach this method
        // or the block list.
        newBlockComponent.BlockUsed.RemoveAllListeners();
        newBlockComponent.BlockSpawned.RemoveAllListeners();

        //if the block fell, zoom the camera out and end the game with a screenshot
        if(usedBlockState == Block.UsedBlockState.FELL)
        {

            // The combo display only appears from a streak of 2, so only then does it need the
            // Drop trigger.
            if(perfectStreak > 1)
            {
                comboAnim.SetTrigger("Drop");
            }

            //Moving the camera around, the speed to "reach" the block is only the distance to move. to block the user input
            //a delegate that says the state of the game is called at the end.
            float diference = currentHeight * _BlockHeight;

            if (diference > MainCamera.orthographicSize)
            {
                if(diference > 9)
                {
                    diference = 9;
                }
                smoothMoveTo.Resize(diference, 2f, InvokeDie);
                smoothMoveTo.Move(MainCamera.transform.position,
                    new Vector3(MainCamera.transform.position.x, currentHeight - _BlockHeight + camStartPos.y,
                    MainCamera.transform.position.z),
                    smoothMoveTo.doNothing, 1f, 2);
            }
            else
            {
                // When no zoom is needed the end sequence starts at once.
                InvokeDie();
            }

        }
        else
        {
            placedBlocks++;

            // Every tenth placed block (10, 20, ...) shows the gem animation and adds one coin.
            if((placedBlocks)%10 == 0)
            {
                gemAnim.transform.parent.position = activeBlock.transform.position;
                gemLabel.SetTrigger("Plus");

                // The label shows one or two gems depending on hasDuplicate, while the coin event
                // adds 1 either way.
                if(!SaveGameSystem.instance.hasDuplicate())
                {
                    gemLabel.GetComponent<SpriteRenderer>().sprite = oneGem;
                }
                else
                {
                    gemLabel.GetComponent<SpriteRenderer>().sprite = twoGem;

                }

                gemAnim.SetTrigger("gem");
                eventAddCoins.Invoke(1);
            }
            
            //Add the score (block count) and save it if is a highscore.
            eventAddScore.Invoke(1);

            // Fires only when a saved high score exists (non-zero), the score passes it and it has
            // not fired yet this game.
            if (VeltenixFlow.instance.getScore() > currentHighscore &&
                currentHighscore != 0 && 
                !brokeHighscore)
            {
                highscoreMarkPlacer.GetComponent<HighscoreMarker>().BrokeHighscore();
                brokeHighscore = true;
                worker.SetTrigger("ThumbsUp");
            }

            blockPosDiff = activeBlock.transform.position - previousBlock.transform.position;

            // Follows the stack while the camera is less than camStartPos.y above currentHeight,
            // shifting x and z by the block offset so the new block stays framed.
            if (MainCamera.transform.position.y - currentHeight < camStartPos.y)
            {
                smoothMoveTo.Move(MainCamera.transform.position,
                    new Vector3(MainCamera.transform.position.x + blockPosDiff.x,
                    camStartPos.y + currentHeight, MainCamera.transform.position.z + blockPosDiff.z),
                    smoothMoveTo.doNothing, 1f, 1f);
            }

            //Check if the current block was perfect or not
            if (usedBlockState == Block.UsedBlockState.PERFECT_FIT)
            {
                // A perfect fit grows the previous block and uses its spawnable area instead of
                // the one from the event.
                spawnableArea = GrowLastBlock(newBlockComponent);

                perfectStreak++;

                if (perfectStreak > 1)
                {
                    // Streak 2 shows comboNumbs[0], streak 3 shows comboNumbs[1], and higher
                    // streaks stop at the last sprite.
                    ComboMul.sprite = comboNumbs[Mathf.Min(perfectStreak - 2, comboNumbs.Length - 1)];
                    comboAnim.SetTrigger("Combo");
                }

                // Streaks 6 and 7 place arrows at the block's points 5 to 8 with textures 1 and 2;
                // from 8 on the texture is 3 and the block tries Resize, with particles only when
                // it succeeds.
                if (perfectStreak > 5 && perfectStreak < 8)
                {
                    _arrowEffect.PositionArrows(newBlockComponent.blockPoints.Point5,
                        newBlockComponent.blockPoints.Point6,
                        newBlockComponent.blockPoints.Point7,
                        newBlockComponent.blockPoints.Point8);

                    if (perfectStreak == 6)
                    {
                        _arrowEffect.SetTexture(1);
                    }
                    else if (perfectStreak == 7)
                    {
                        _arrowEffect.SetTexture(2);
                    }
                }


                if (perfectStreak >= 8)
                {
                    _arrowEffect.PositionArrows(newBlockComponent.blockPoints.Point5,
                        newBlockComponent.blockPoints.Point6,
                        newBlockComponent.blockPoints.Point7,
                        newBlockComponent.blockPoints.Point8);

                    _arrowEffect.SetTexture(3);

                    resized = newBlockComponent.Resize();
                    if (resized)
                    {
                        _arrowEffect.ShootParticles(newBlockComponent.blockPoints.BottomCenter);
                    }
                }
            }
            else
            {
                if (perfectStreak > 1)
                {
                    comboAnim.SetTrigger("Drop");
                }

                perfectStreak = 0;
            }

            // Height advances before SpawnBlock so the new block sits one layer above the one just
            // placed.
            currentHeight += _BlockHeight;

            SpawnBlock(_isLeft);

        }

        PlayBlockAudio(usedBlockState);

        // A zero-scale area means no room for a prop, so listeners are not called.
        if (spawnableArea.transform.localScale != Vector3.zero)
            PropSpaceAvailable.Invoke(spawnableArea);
    }

    /// <summary>
    /// Finds the spawnable area of the grown previous block by briefly applying the target scale
    /// and position, refreshing its points and calling CheckForProp, then restores the old
    /// transform so iTween animates from it over 0.3 seconds.
    /// </summary>
    private GameObject GrowLastBlock(Block actualBlock)
    {
        /*
         The previous block has exactly the same size as the new one. It grows its X size
         to 150% and moves a quarter of its width toward the current side
         */

        Vector3 prevScale = previousBlock.transform.localScale;
        Vector3 originalScale = prevScale;
        // A block 2 wide becomes 3 wide and shifts 2 / 4 = 0.5 along its right axis.
        prevScale.x *= 1.5f;

        //Get the adjusted position
        Vector3 prevBlockCurrentPos = previousBlock.transform.position;
        Vector3 targetPos;
        if (_isLeft)
        {
            // _isLeft was flipped after the current block spawned, so it holds the opposite of
            // that block's side.
            targetPos = previousBlock.transform.position -
            /*we use right because the object is rotated*/ previousBlock.transform.right * originalScale.x / 4;
        }
        else
        {
            targetPos = previousBlock.transform.position +
            /*we use right because the object is rotated*/ previousBlock.transform.right * originalScale.x / 4;
        }

        //Animate the previous block to the target scale and position
        previousBlock.transform.position = targetPos;
        previousBlock.transform.localScale = prevScale;
        previousBlock.GetComponent<Block>().GetPoints();

        GameObject spawnableArea;

        if (_isLeft)
        {
            spawnableArea = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints,
                actualBlock.blockPoints, 3);
        }
        else
        {
            spawnableArea = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints,
                actualBlock.blockPoints, 1);
        }

        // Restores the old transform so the tweens below animate from it rather than jumping.
        previousBlock.transform.position = prevBlockCurrentPos;
        previousBlock.transform.localScale = originalScale;

        //Make the animation        
        iTween.ScaleTo(previousBlock, prevScale, 0.3f);
        iTween.MoveTo(previousBlock, targetPos, 0.3f);

        return spawnableArea;

    }

    private void AddToBlockList(GameObject block)
    {
        blocksToRemove.Add(block);
    }

    private void RemoveAllBlocks()
    {
        if (blocksToRemove != null)
        {
            // Destroys from the end back to index 0, then clears; a null list, before any play
            // call, is skipped.
            for (int i = blocksToRemove.Count; i > 0; i--)
            {
                Destroy(blocksToRemove[i - 1]);
            }
            blocksToRemove.Clear();
        }
    }

    /* ==================================
    End Game
    ======================================= */ 
    public void InvokeDie()
    {
        Invoke("takeScreenShot", 2.5f);
        Invoke("die", 3f);
    }

    public void die()
    {
        playing = false;
        eventFinish.Invoke();
    }

    public void takeScreenShot()
    {
        Application.CaptureScreenshot("Screenshot.png");
    }
    /* ==================================
    End Game
    ======================================= */

    private void ChangeBackgroundColor()
    {
        ColorManager.HSVColor lower = startingColor;
        lower.H = startingColor.H;
        lower.S = 0.7f;
        lower.V = 0.5f;

        ColorManager.HSVColor higer = startingColor;
        if (startingColor.H < 0.9f)
        {
            higer.H = startingColor.H + 0.1f;
        }else if(startingColor.H > 0.9f)
        {
            higer.H = startingColor.H - 0.1f;
        }

        higer.S = 0.65f;
        higer.V = 0.8f;

        Background.GetComponent<Renderer>().material.SetColor("_BottomColor",
                ColorManager.HSVToRGB(lower.H, lower.S, lower.V));
        Background.GetComponent<Renderer>().material.SetColor("_TopColor",
                ColorManager.HSVToRGB(higer.H, higer.S, higer.V));
    }

    /// <summary>
    /// Same color rule as ChangeBackgroundColor but tweened: the bottom color animates first, and
    /// its oncomplete calls AnimTopColorOnEnd with the top color.
    /// </summary>
    private void AnimateBackgroundColorTo(ColorManager.HSVColor color)
    {
        ColorManager.HSVColor lower = color;
        lower.H = color.H;
        lower.S = 0.7f;
        lower.V = 0.5f;

        ColorManager.HSVColor higer = color;
        if (color.H < 0.9f)
        {
            higer.H = color.H + 0.1f;
        }
        else if (color.H > 0.9f)
        {
            higer.H = color.H - 0.1f;
        }

        higer.S = 0.65f;
        higer.V = 0.8f;

        iTween.ColorTo(Background, iTween.Hash(
                "color", ColorManager.HSVToRGB(lower.H, lower.S, lower.V),
                "namedcolorvalue", "_BottomColor",
                "time", backgroundChangeSpeed,
                "oncompletetarget", this.gameObject,
                "oncomplete", "AnimTopColorOnEnd",
                "oncompleteparams", ColorManager.HSVToRGB(higer.H, higer.S, higer.V)
            ));
    }

    private void AnimTopColorOnEnd(Color color)
    {
        // Stops the finished bottom tween before starting the top one on the same object.
        iTween.Stop(Background);
        iTween.ColorTo(Background, iTween.Hash(
                "color", color,
                "namedcolorvalue", "_TopColor",
                "time", backgroundChangeSpeed
            ));
    }

    /// <summary>
    /// Picks a sound per outcome: none for a fall, one of three break sounds at random for a fit,
    /// and a streak-numbered sound for a perfect fit.
    /// </summary>
    private void PlayBlockAudio(Block.UsedBlockState state)
    {
        string name = string.Empty;
        if (state == Block.UsedBlockState.FELL)
        {
        }
        else if (state == Block.UsedBlockState.FIT)
        {
            int r = Random.Range(0, 3);
            if(r == 0)
            {
                name = "block_break_a";
            }
            else if(r == 1)
            {
                name = "block_break_b";
            }
            else if(r == 2)
            {
                name = "block_break_c";
            }
        }
        else if (state == Block.UsedBlockState.PERFECT_FIT)
        {
            // The resize sound plays in addition to the perfect sound, each of its two variants
            // with equal chance.
            if(perfectStreak >= 8 && resized)
            {
                int r = Random.Range(0, 2);
                if (r == 1)
                    Audio.instance.playName("block_resize_a");
                else
                    Audio.instance.playName("block_resize_b");
            }

            if (perfectStreak <= 9)
            {
                // Streak 3 gives block_perfect_03, streak 11 gives block_perfect_11, and any
                // streak above 12 reuses block_perfect_12.
                name = "block_perfect_0" + perfectStreak;
            }
            else if (perfectStreak <= 12)
            {
                name = "block_perfect_" + perfectStreak;
            }
            else
            {
                name = "block_perfect_12";
            }
        }

        // An empty name means no sound, so falls play nothing here.
        if(name != string.Empty)
            Audio.instance.playName(name);
    }

    private void SetStartingTowerColors(float step)
    {
        for (int i = 0; i < startingTower.Length; i++)
        {
            startingTower[i].GetComponent<Renderer>().materials[1].SetColor("_Color",
                ColorManager.HSVToRGB(startingColor.H, startingColor.S, startingColor.V - step - (step * i)));
            startingTower[i].GetComponent<Renderer>().materials[2].SetColor("_Color",
                ColorManager.HSVToRGB(startingColor.H, startingColor.S, startingColor.V - step - (step * i)));
        }
    }

    /// <summary>
    /// Materials 1 and 2 of each tower piece take the left and right side textures; null clears
    /// them.
    /// </summary>
    private void SetStartingTowerTextures(Texture left, Texture right)
    {
        for (int i = 0; i < startingTower.Length; i++)
        {
            startingTower[i].GetComponent<Renderer>().materials[1].SetTexture("_MainTex", left);
            startingTower[i].GetComponent<Renderer>().materials[2].SetTexture("_MainTex", right);
        }
    }
}
