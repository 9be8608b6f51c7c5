/*
 * Plays either one numbered level or the tutorial, and moves the same instance on through the
 * following levels. LoadContent creates the checkpoint manager and glass, then starts
 * LoadGameContent on another thread; Update and Draw show only the loading screen while
 * currentLoadState is Loading. RebuildGame creates the per-level managers, reads the level file,
 * places the player and intro characters, and fills the background up to the end building. Each
 * frame HandleGameEnding and HandleGameStart drive the intro walk, the start of scrolling and the
 * slowdown at the end building. After a win and fade-out, the level number goes up, the level is
 * rebuilt and progress is saved. Notifications and events halt the simulation until the player
 * responds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using DrateDex;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Threading;

namespace Stealer
{
    /// <summary>
    /// Rather than being replaced, this state rebuilds itself in HandleGameEnding for each next
    /// level; only passing level 10 hands over to the Won screen.
    /// </summary>
    class SinglePlayer : PlayState
    {
        /// <summary>
        /// The message for level n is at index n-1. An empty string means that level opens without
        /// a notification window.
        /// </summary>
        private string[] notifications = { " Press the A button to jump.\n  Pressing up twice double\n                jumps.", "The longer you hold A,the\nhigher you jump.Use LB to \nslow down.X to throw knives."," Use the RT button to slide \n  use RB to boost when you\n        have full energy.","To perform wall jump, check \n    the controls page or go\n      through the tutorial.","Be careful - some planes fly\n          at ground level.","","","After your last getaway, They \n   decided to use missiles !!\n    Just slide under them.","","","" };
        
        private EnergyBarsManager energyBarManager;
        private CheckPointsManager checkPointManager;
        private KnivesCollectingManager knivesCollectingManager;
        private KnivesManager knivesManager;
        private InverseBuildingsManager inverseBuildingsManager;
        private EventsManager eventsManager;

        /// <summary>
        /// While true, Update skips the simulation and waits for a confirm button; Draw pauses the
        /// game and shows notifications[currentLevel - 1].
        /// </summary>
        private bool drawNotifcation;
        /// <summary>
        /// One-based level number. HandleGameEnding increments it after a won level, and finishing
        /// the tutorial sets it to 1.
        /// </summary>
        private int currentLevel = 1;
        /// <summary>
        /// Set in the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static SinglePlayer Me { get; set; }
        public enum levelState { Level, Tutorial }
        //levelState holds whether the user is playing a level or the tutorial
        public levelState currentLevelState;

        /// <summary>
        /// Ensures the tutorial's wall-jump hint is added only once. Building the tutorial level
        /// resets it to false.
        /// </summary>
        private bool buildInverseEvent=false;
        /// <summary>
        /// eventhandled is set by events manager
        /// </summary>
        public bool eventHandled = false;
        /// <summary>
        /// generateRandom is used to generate the types of the background buildings
        /// </summary>
        int generateRandom;
        /// <summary>
        /// Set on touching the end building or finishing the tutorial. It switches HandleGameEnding
        /// to its fade-out branch. HandleGameStart reads it after the fade to decide whether to
        /// show the next level's notification, then clears it.
        /// </summary>
        private bool playerWon;
        /// <summary>
        /// Scroll speed captured when the end-of-level slowdown begins. It keeps the player moving
        /// at roughly their old pace while the level scrolls slowly.
        /// </summary>
        float savePlayerSpeed;
        /// <summary>
        /// Broken-door glass that falls once the level starts.
        /// </summary>
        Glass glass;
        /// <summary>
        /// Character that walks ahead of the player during the intro of odd levels and then scrolls
        /// away with the level.
        /// </summary>
        Man man;
        /// <summary>
        /// Tutorial-only characters: the running coach and the talking coach.
        /// </summary>
        Man coachRunning;
        Man coachTalking;
        /// <summary>
        /// Level achieved is the maximum level user passed to
        /// </summary>
        private int lastLevelAchieved;
        /// <summary>
        /// For a normal level, LevelNames gets level - 1 (level 3 stores 2). For the tutorial it
        /// gets level unchanged.
        /// </summary>
        public SinglePlayer(Game game, int level, levelState levelState, int levelAchieved,ATexture textures)
            : base(game,textures)
        {
            Me = this;
            currentLevelState = levelState;
            currentLevel = level;

            //as tutorial should always start from level one the +1 won't add anything for tutorial
            if (levelState == SinglePlayer.levelState.Tutorial)
                LevelNames.CurrentLevel = level;
            else
                LevelNames.CurrentLevel = level - 1;

            //used to detect wether to save new achieved level or not
            lastLevelAchieved = levelAchieved;
        }
        /// <summary>
        /// The checkpoint manager and glass are created on the calling thread before the loader
        /// thread starts. The currentLevel &gt; 0 check keeps the notifications index from becoming
        /// -1.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            checkPointManager = new CheckPointsManager(textures);
            glass = new Glass(animationManager);
            glass.Load();
             
            // The thread is only created here; it starts after drawNotifcation is decided.
            Thread thread = new Thread(LoadGameContent);

            if(currentLevel>0 && notifications[currentLevel-1]!="")
                drawNotifcation = true;
            
            //start loading the level on another thread
            thread.Start();

        }
        /// <summary>
        /// Rebuilds all per-level state. HandleGameEnding calls it again on the same instance after
        /// each won level, so every value the intro changes is set again here.
        /// </summary>
        protected override void RebuildGame()
        {
            // Restores the speeds, because HandleGameStart sets maxSpeed to 0 during the intro.
            startSpeed = 600;
            maxSpeed = 1125;
            
            //generate random when building level to make the game's building levels different from each other
            generateRandom = currentLevel;
           
            base.RebuildGame();

            // The glass starts moving upward at 125. HandleGameStart adds 12.5 downward each
            // frame, so it rises for 10 frames, then falls.
            glass.GlassVelocity = new Vector2(0f, -125f);
            animationManager.GetTexture("Glass").position = new Vector2(200, 230);
            //instantiating managers
            energyBarManager = new EnergyBarsManager(textures, animationManager);loading += 3;

            // The checkpoint manager is only cleared here, not replaced. Callers that need a fresh
            // save point (the tutorial end and the next level) assign a new one before rebuilding.
            checkPointManager.Clear();


            knivesCollectingManager = new KnivesCollectingManager(textures); 
            knivesManager = new KnivesManager(textures,aAnimatorManager);loading += 3;
            
            inverseBuildingsManager = new InverseBuildingsManager(textures);loading += 3;
            
            slowingBar.Load();

            eventsManager = new EventsManager(textures);
            eventsManager.Clear();

            Random random = new Random();
            //add one specific background building
            scrollingLevel.AddBackGroundBlock(2000, 200, (BlockBG.BlockType)random.Next(0, 5));

            //add a building before the level start so the player won't be seen behind the map
            if (currentLevelState != levelState.Tutorial && checkPointManager.savePoint.index == -1)
                scrollingLevel.AddBlock(-350, 220, 700, 600, Block.BlockType.windowedBuilding);
            
            //load level for additonal information
            if (currentLevelState == levelState.Tutorial)
            {
                // The tutorial never gets an end building. It ends when the events manager runs
                // out of events.
                BuildLevel("tutorial level");
                buildInverseEvent = false;
                //events managar should only load after the level was loaded
                LevelBuilder.BuildTutorial(eventsManager);
            }
            else
            {
                BuildLevel("level" + currentLevel.ToString());
                scrollingLevel.AddEndBuilding();
            }

            //the cops are coming from person's left in case of odd (odd buildings have doors on the left) and right in case of even levels
            if (currentLevel % 2 != 0)
                player.SetPosition(new Vector2(-300,160));


            //if last game was died reset player position
            if (checkPointManager.savePoint.index != -1)
                player.SetPosition(new Vector2(-200, 140));


            //the man is running from the cops' direction
            if(currentLevel %3==0)
                man = new Man(animationManager, 5, 5, 22, 0.05f, "stopping1", "man2", 55, 55, new Vector2(-410, 157),false);
            else man = new Man(animationManager, 5, 6, 28, 0.05f, "stopping2", "man1", 80, 64, new Vector2(-450, 157),false);

            
            // Cop sound distance is 1200 in levels and 1000 in the tutorial.
            copsManager.soundDistnace = 1200;
            
            if (currentLevelState == levelState.Tutorial)
            {
                //load additional variables that only used when tutorial
                coachRunning = new Man(animationManager, 5, 3, 22, 0.05f, "coachrunning", "coach", 65, 42, new Vector2(-655, 290),true);
                coachRunning.animationTexture.Active = true;
                coachTalking = new Man(animationManager, 9, 1, 9, 0.05f, "talksheet", "coachTalking", 15, 60, new Vector2(-655, 288),true);
                textures.Add("bubble1");
                textures.Add("bubble2");
                textures.Add("bubbletutorial");

                eventsManager.Load();
                copsManager.soundDistnace = 1000;
            }

            // Applied after the player and characters are placed and the level data is read.
            checkPointManager.ApplySave();
            
            player.die = false;

            //verify the licence for trial,as the trial only supports the tutorial and few levels
            if (currentLevel == 4 && Guide.IsTrialMode)
            {
                Game.Components.Remove(this);
                BaseGame.Me.Reset();
                BaseGame.Me.UnPauseGame();
                MainMenu menu
                    = new MainMenu(Game, true, textures,false);
                Game.Components.Add(menu);
            }

            // Must run after the level file is read, because it fills background buildings up to
            // the end building's X.
            buildBackgroundBuildings();

            //make sure the game is unpaused
            BaseGame.Me.UnPauseGame();

            textures.Add("barguy");
            textures.Add("enddot");
            textures.Add("startdot");
            textures.Add("levelbar");
            BaseGame.Me.aSound.PlaySound("ThiefEscape.wav");
            //load finished
            loading = 100;
        }
        
        /// <summary>
        /// /LevelBuilder class loads the level with the specified word so it is divided into two methods
        /// </summary>
        /// <param name="levelName">level file name without .BACLVL</param>
        private void BuildLevel(string levelName)
        {
            // Opens Levels\<levelName>.BACLVL from the title container. The buildings are read
            // first, then each named section in the order below, all from the same reader.
            Stream Level = TitleContainer.OpenStream("Levels\\" + levelName + ".BACLVL");
            StreamReader Levelreader=new StreamReader(Level);
            using (Levelreader)
            {
                LevelBuilder.ReadBuildings(Levelreader, scrollingLevel);
                
                //load additional items
                LevelBuilder.ReadData<RocketManager>("Rockets",Levelreader,-300,rocketManager);
                // Each section is loaded into the manager created for the current build, with the
                // given offset where one is passed.
                LevelBuilder.ReadData<PlaneManager>("Plains",Levelreader,new Vector2(850, -30),planeManager);
                LevelBuilder.ReadData<CopsManager>("Cops", Levelreader, new Vector2(0, 90), copsManager);
                LevelBuilder.ReadData<ConstraintsManager>("Dishes",Levelreader,new Vector2(0,-4),constraintsManager);
                LevelBuilder.ReadData<KnivesCollectingManager>("Knives", Levelreader, knivesCollectingManager);
                LevelBuilder.ReadData<CheckPointsManager>("CheckPoints", Levelreader, checkPointManager);
                LevelBuilder.ReadData<EnergyBarsManager>("EnergyBars",Levelreader,energyBarManager);
                LevelBuilder.ReadData<InverseBuildingsManager>("Ads", Levelreader, inverseBuildingsManager);

            }
            // The using block has already disposed the reader, and this closes the underlying
            // stream as well.
            Level.Close();
        }

        //this function is for events manager
        /// <summary>
        /// used to stop game operation and let focus on events manager
        /// </summary>
        /// <param name="eventState">boolstating Events state</param>
        public void SetEvent(bool eventState)
        {
            // While eventHandled is true, Update skips the simulation block but still calls
            // eventsManager.UpdateEvents.
            eventHandled = eventState;
        }
         
        public override void Update(GameTime gameTime)
        {
            // An inactive window freezes everything, including the fade.
            if (!Game.IsActive)
                return;
            //delta is time between each runtick
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            //fading in
            BaseGame.fade.Update(ref delta);
            
            //if the game is loading we only want to update the loading 
            if (currentLoadState == LoadState.Loading)
            {
                // The early return also skips base.Update, so the shared managers do not run until
                // loading ends.
                UpdateLoading();
                return;
            }

            if (currentLevelState == levelState.Tutorial)
            {
                // The first time the player enters inverseJumping in the tutorial, a hint with a
                // right-pointing picture is queued at (50,0).
                if (player.GetCurrentState() == Player.TextureStates.inverseJumping && !buildInverseEvent)
                {
                    buildInverseEvent = true;
                    eventsManager.Add(new Vector2(50, 0), "Now Hold right on the d-pad or left stick to jump to the right",
                        " Then jump off that to get \n to the top", Buttons.LeftStick, Buttons.DPadRight,
                        Keys.C,EventsManager.PictureDrawn.Right);
                }

                // Once no tutorial events remain, the tutorial is marked won and turned into level
                // 1 with a fresh checkpoint manager. Changing currentLevelState stops this block
                // from running again.
                if (eventsManager.GetCount() == 0)
                {
                    checkPointManager = new CheckPointsManager(textures);
                    player.die = true;
                    playerWon = true;
                    currentLevelState = levelState.Level;
                    currentLevel = 1;
                }
                if (!eventsManager.WordsFinished)
                {
                    coachTalking.animationTexture.Update(delta);
                }
                else
                {
                    coachTalking.animationTexture.DeActive();
                    coachTalking.animationTexture.Active = true;
                }
                // During the slow-down lesson the slowing bar is kept full.
                if (eventsManager.slowDownEvent)
                {
                    slowingBar.Fill();
                }
            }
            
            //to stop the players from the game when they are seeing the events
            if (!BaseGame.Me.GamePaused() && !eventHandled && !drawNotifcation)
            {
                //if the game is active handle any ending or start at the game
                HandleGameEnding(ref delta);
                HandleGameStart(gameTime);

                UpdateGame(ref delta);


                //update highly used managers
                aAnimatorManager.Update(gameTime);
                animationManager.Update(delta);

                if (!eventHandled)
                {
                    player.Update(ref delta);
                }
                eventsManager.Update(ref delta);
                energyBarManager.Update(gameTime);
                slowingBar.Update(gameTime);
                knivesManager.Update(ref delta);                    
                checkPointManager.Update(ref delta);
                knivesCollectingManager.Update(ref delta);
                inverseBuildingsManager.Update(ref delta);
            }
            else if (drawNotifcation)
            {
                if (controller.ButtonPressedFrame(Buttons.A, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.B, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.X, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.Y, BaseGame.playerConnectedController) ||
                    AKeyboard.KeyPressedFrame(Keys.Enter) ||
                    controller.ButtonPressedFrame(Buttons.Start, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.Back, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.LeftStick, BaseGame.playerConnectedController) ||
                    controller.ButtonPressedFrame(Buttons.RightStick, BaseGame.playerConnectedController))
                {
                    drawNotifcation = false;
                    BaseGame.Me.UnPauseGame();
                    BaseGame.Me.sound.Play("MenuSelect");
                }
            }
            // Runs even when the simulation above is halted, so events keep being processed while
            // the game waits on them.
            eventsManager.UpdateEvents();
			//the playstate class will update other common managers and data
            base.Update(gameTime);
            
        }
        /// <summary>
        /// Writes currentLevel as text to achievedLevel.BAC in the "AchievedLevel" container.
        /// HandleGameEnding calls this after incrementing currentLevel, so the value written is the
        /// next level to play. Nothing is saved when the stored best is higher: with
        /// lastLevelAchieved 5, finishing level 2 writes nothing, while finishing level 4
        /// (currentLevel 5) writes 5.
        /// </summary>
        public void SaveAchievedLevel()
        {
            //if the user have previously played the game and their progress is still better than the new level they played then no need to open the save menu again
            if (currentLevel < lastLevelAchieved)
            {
                return;
            }
            // Without a connected device, the storage selector is shown first. The chosen device
            // is kept in SingleplayerMenu.device so later saves skip the selector.
            if (SingleplayerMenu.device == null || !SingleplayerMenu.device.IsConnected)
            {
                try
                {
                    StorageDevice.BeginShowSelector(
	                    delegate(IAsyncResult asyncResult)
	                    {
	                        try
	                        {
                                // Everything after this runs asynchronously in the selector
                                // callback, not before SaveAchievedLevel returns.
                                SingleplayerMenu.device = StorageDevice.EndShowSelector(asyncResult);
	                        }
	                        catch { }
                            if (SingleplayerMenu.device != null)
                            {
                                try
                                {
                                    SingleplayerMenu.device.BeginOpenContainer("AchievedLevel",
                                        delegate(IAsyncResult async2)
                                            {
                                                using (StorageContainer container = 
                                                    SingleplayerMenu.device.EndOpenContainer(async2))
                                                {
                                                    try
                                                    {
                                                        using (Stream stream =
                                                            container.OpenFile("achievedLevel.BAC", FileMode.OpenOrCreate))
                                                        {
                                                            // The file is truncated before being reopened for
                                                            // writing. Without this, a shorter number would
                                                            // leave old characters behind (writing 9 over
                                                            // "10\r\n").
                                                            stream.SetLength(0);
                                                        }
                                                        using (StreamWriter stream = new StreamWriter(
                                                            container.OpenFile("achievedLevel.BAC", FileMode.OpenOrCreate)))
                                                        {
                                                            stream.WriteLine(currentLevel);
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }, null);
                                    
                                }
                                catch { }
                            }                        
	                    }, null);
                }
                catch { }   
            }
            else
            {
                try
                {
                    // Same truncate-then-write sequence as above, using the device that is already
                    // connected.
                    SingleplayerMenu.device.BeginOpenContainer("AchievedLevel",
                                        delegate(IAsyncResult async2)
                                        {
                                            using (StorageContainer container =
                                                SingleplayerMenu.device.EndOpenContainer(async2))
                                            {
                                                try
                                                {
                                                    using (Stream stream =
                                                        container.OpenFile("achievedLevel.BAC", FileMode.OpenOrCreate))
                                                    {
                                                        stream.SetLength(0);
                                                    }
                                                    using (StreamWriter stream = new StreamWriter(
                                                        container.OpenFile("achievedLevel.BAC", FileMode.OpenOrCreate)))
                                                    {
                                                        stream.WriteLine(currentLevel);
                                                    }
                                                }
                                                catch { }
                                            }
                                        }, null);
                }
                catch { }
            }
        }
        private void HandleGameStart(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            //the player shouldn't be controlable before the level game start i.e before the glass is broken
            player.controlable = currentGameState == GameState.Playing;



            //move the running man before the game start !
            if (currentLevelState != levelState.Tutorial && checkPointManager.savePoint.index == -1 && currentLevel % 2 != 0 && man.animationTexture.position.X < 60)
            {
                man.AddPosition(new Vector2(3.5f,0));
            }
            //before the level starts the glass
            if (currentGameState == GameState.Starting)
            {
                //the man is opening his eyes!
                if (currentLevelState != levelState.Tutorial)
                {
                    // The "HesGettingAway" cue plays once, when the man first passes x -50 and his
                    // animation is still inactive.
                    if (currentLevel % 2 != 0 && man.animationTexture.position.X > -50)
                    {
                        //play hes getting away if the man is not animated yet
                        if (!man.animationTexture.Active)
                        {
                            BaseGame.Me.sound.PlayCue("HesGettingAway");
                            man.animationTexture.Active = true;
                        }
                    }
                }
                else
                {
                    // On a fresh tutorial start, both coach characters slide right 7 pixels per
                    // frame during the intro.
                    if (checkPointManager.savePoint.index == -1)
                    {
                        coachTalking.AddPosition(new Vector2(7, 0));
                        coachRunning.AddPosition(new Vector2(7, 0));
                    }
                }

                // After the fade-in, a win on the previous level shows the new level's
                // notification if it has one. For example, after level 1, currentLevel is 2 and
                // notifications[1] is not empty. Clearing playerWon here lets the next
                // end-building touch count again.
                if (BaseGame.fade.Ended())
                {
                    if (currentLevel > 0 && notifications[currentLevel-1] != "" &&  playerWon)
                    {
                        drawNotifcation = true;
                    }
                    playerWon = false;
                }
                // During the intro the player is pushed 3 pixels per frame while the level crawls
                // at 62.5. maxSpeed 0 and the cleared speedTimer keep the level from accelerating.
                player.AddPosition(3, 0);
                scrollingLevel.speed = 62.5f;
                maxSpeed = 0;
                speedTimer = 0;
                //the level interminds by it self to spead up when player hits certain x coordination
                if (player.GetPosition().X >= 140)
                {
                    //start the level!!!!!!!!!!!!!!!!!
                    if (currentLevelState != levelState.Tutorial&& checkPointManager.savePoint.index == -1)
                    {
                        if (currentLevel % 2 == 0)
                        {
                            animationManager.GetTexture("Glass").Active = true;
                            animationManager.GetTexture("Glass").playAnimation = true;
                            //Doors's glass brocken sound
                            BaseGame.Me.sound.Play("Glass");
                            //last level has bank alarm as well !
                            if (currentLevel == 10)
                            {
                                BaseGame.Me.sound.Play("BankAlarm");
                            }
                        }
                        player.Jump(-562.5f, 0.05f);
                    }
                    // Scrolling begins at startSpeed 600, and the 1125 cap is restored.
                    currentGameState = GameState.Playing;
                    scrollingLevel.speed = startSpeed;
                    maxSpeed = 1125;
                    
                }
            }
            else
            {
                // After the start, the glass and the man scroll left with the level.
                AnimateTexture glassTexture = glass.Texture;
                glassTexture.position.X -= scrollingLevel.speed * timeDelta;
                man.AddPosition(new Vector2(-scrollingLevel.speed * timeDelta, 0));
                if (currentLevelState == levelState.Tutorial)
                {
                    coachTalking.AddPosition(new Vector2(-scrollingLevel.speed * timeDelta, 0));
                    coachTalking.animationTexture.Active = true;
                    coachRunning.animationTexture.Active = false;
                    coachTalking.animationTexture.playAnimation = true;
                }
                //make the broken glass fall
                this.glass.GlassVelocity += new Vector2(0, 12.5f);
                if (!CollisionManager.CheckBuildingsCollision(
                    new Rectangle((int)glassTexture.position.X + 200, (int)glassTexture.position.Y - 55, glassTexture.SourceWidth - glassTexture.widthDecrease,
                        glassTexture.SourceHeight - glassTexture.heightDecrease)))
                {
                    glassTexture.position.Y += this.glass.GlassVelocity.Y * timeDelta;
                    glassTexture.position.X += 312.5f * timeDelta;
                }
            }
        }
        private void HandleGameEnding(ref float timeDelta)
        {
            // Until the level is won, touching the end building marks the win and advances
            // LevelNames.
            if (!playerWon)
            {
                //get target 
                if (CollisionManager.PlayerCollisionWithEndBuild())
                {
                    playerWon = true;
                    LevelNames.IncreaseLevel();
                }
                //check building collisions once the level has started
                if (currentGameState != GameState.Starting || currentLevelState == levelState.Tutorial || checkPointManager.savePoint.index != -1)
                {
                    collisionManager.Update();
                }
            }
            else
            {
                //if the player won then the game should be over
                if (currentGameState == GameState.Ending)
                {
                    BaseGame.fade.CurrentState = Fade.FadeStates.Out;
                    if (BaseGame.fade.Ended())
                    {
                        currentLevel++;
                        if (currentLevel == 11)
                        {
                            Won wonMenu = new Won(Game,textures);
                            Game.Components.Add(wonMenu);
                            
                            Game.Components.Remove(this);
                            BaseGame.Me.Reset();
                        }
                        else
                        {
                            checkPointManager = new CheckPointsManager(textures);

                            RebuildGame();
                            try
                            {
                                SaveAchievedLevel();
                            }
                            catch { }
                        }
                    }
                }
            }
            //the game ending is much more complicated than game start so
            //the game ending is directly to a target building
            //there is also stopping effect to make effect of stopping
            var rect = scrollingLevel.GetEndBuildRect();
            if (CollisionManager.OnScreen(rect))
            {
                currentGameState = GameState.Ending;
            }
            if (CollisionManager.OnScreen(new Rectangle(rect.X - 100, rect.Y, rect.Width, rect.Height)))
            {
                speedTimer = 0;
                // Speed is captured only while it is not already 62.5, so the pre-slowdown speed
                // is kept across frames. The int cast truncates it: 900.7 becomes 900.
                if (scrollingLevel.speed != 62.5f)
                    savePlayerSpeed = (int)scrollingLevel.speed;
                scrollingLevel.speed = 62.5f;
                maxSpeed = 0;
                //need some complicated calculation to stop the game to origin platform
                if (player.GetCurrentState() != Player.TextureStates.move)
                {
                    // The player keeps the difference between the old speed and the crawl. For
                    // example, saved 900 at 1/60 s moves them (900 - 62.5) / 60 ≈ 14 pixels a
                    // frame. In the move state they are instead nudged 5 pixels a frame unless
                    // blocked or dead.
                    if (!player.die)
                        player.AddPosition(((int)(savePlayerSpeed) - 62.5f) * timeDelta, 0);
                }
                else if (!player.CollisionWithBuilding && !player.die)
                    player.AddPosition(5, 0); 
            }
        }
        /// <summary>
        /// Adds background buildings after the last existing one until reaching the end building's
        /// X. RebuildGame adds one block first, so blocksBG[Count - 1] exists.
        /// </summary>
        private void buildBackgroundBuildings()
        {
            Random random = new Random();
            List<BlockBG> blocksBG = scrollingLevel.GetBlocksBG();
            for (int i = blocksBG.Count - 1,x=(int)blocksBG[i].position.X; 
                x < scrollingLevel.GetEndBuildRect().X; )
            {
                int height = 0;
                // Deterministic sequence g + (g + 3) / 2 with integer division. From level 1: 1 →
                // 3 → 6 → 10, giving types 2, 5, 4.
                generateRandom = generateRandom + (generateRandom + 3) / 2;
                height = GetType(generateRandom);
                // The first argument is the last block's X plus its width plus type * 60. The
                // building's value is type * 30.
                int width = (int)blocksBG[i].position.X + blocksBG[i].width + height * 60;
                
                // i advances so the next pass reads the block just added. This relies on
                // AddBackGroundBlock appending to the list GetBlocksBG returned.
                i++;
                scrollingLevel.AddBackGroundBlock(width, height * 30,
                    (BlockBG.BlockType)height);
                x = width;
                    
            }
        }
        //Another method for stability,it returns the type of the background building according to the given number
        private int GetType(int randomNumber)
        {
            // Returns one less than the largest divisor of the number among 7 down to 1, so
            // results lie in 0..6. For example, 10 is divisible by 5, giving 4.
            for (int i = 7; i > 0; i--)
            {
                if (randomNumber % i == 0)
                {
                    return i - 1;
                }
            }
            return 0;
        }
        public override void Draw(GameTime gameTime)
        {
            //if the level is loading, only draw the loadng contents,not any of the level
            if (currentLoadState == LoadState.Loading)
            {
                // While loading, only the load screen is drawn.
                DrawLoadScreen();
                return;
            }

            DrawBackGround(BaseGame.Me.renderTargets[0],scrollingLevel,BaseGame.Me.camera2D);
            
            // World objects are drawn in the batch DrawBackGround set up with the camera.
            // base.Draw adds the shared objects before the batch ends.
            animationManager.Draw("Glass");
            checkPointManager.Draw();
            knivesCollectingManager.Draw();
            energyBarManager.DrawEnergyBars();
            inverseBuildingsManager.Draw();
			
            man.Draw();
            if (currentLevelState == levelState.Tutorial)
            {
                coachRunning.Draw();
                coachTalking.Draw();
            }
            base.Draw(gameTime);

            spriteBatch.End();
            // The batch is restarted with default Begin settings so the HUD is not drawn with the
            // world batch's settings.
            spriteBatch.Begin();
            DrawGUI();
            

            //GUI goes last so it will be above objects which dont need camera
            text.Draw("X " + player.KnivesNo, new Vector2(247, 2));
            slowingBar.Draw();
            energyBarManager.DrawBar();
            textures.Draw("levelbar", 1140, 26);
            textures.Draw("startdot", 1115, 18);
            textures.Draw("enddot", 1365, 0);
            

            // The progress marker moves from x 1115 to 1365 by -moved / length. The tutorial uses
            // a fixed length of 14500, so moved -7250 places it at 1240.
            if (currentLevelState == levelState.Tutorial)
            {
                textures.Draw("barguy",
                    MathHelper.Lerp(1115 , 1365, -scrollingLevel.moved / 14500), 8);
            }   
            else
                textures.Draw("barguy",
                MathHelper.Lerp(1115 , 1365, -scrollingLevel.moved / scrollingLevel.levelLength), 8);
            
			//same as draw events if they are active we should draw them
            eventsManager.Draw();

            if (Game.Components.Count < 3)
                BaseGame.fade.draw();

            // The level name is shown between levels after a win, but not when currentLevel is 10.
            if (currentGameState != GameState.Playing && playerWon && currentLevel!=10)
                LevelNames.Draw(text, BaseGame.fade);

            if (!drawNotifcation && controller.IsConnected(BaseGame.playerConnectedController))
            {
                DrawPausing();
                
            }


            // The game is paused again every frame the notification is visible, and the fade
            // colour's alpha is set to 127.
            if (drawNotifcation)
            {
                BaseGame.Me.PauseGame();
                textures.Draw("window", 520, 250);
                text.Draw(notifications[currentLevel - 1], new Vector2(540, 270));
                text.Draw("Ok", new Vector2(750, 380),Color.Orange);
                BaseGame.fade.color.A = 127;
            }

            // Whenever the connected pad is missing, this warning is drawn over everything else.
            if (!controller.IsConnected(BaseGame.playerConnectedController))
            {
                textures.Draw("window", 550, 250);
                text.Draw("Controller disconnected,Press\n  any button to continue or \n              reconnect", new Vector2(570, 270));
            }
        
            spriteBatch.End();
        }
        
    }
}
