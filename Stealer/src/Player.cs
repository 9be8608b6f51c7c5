/*
 * Drives one runner character in a scrolling level from gamepad or keyboard input, switching
 * between running, sliding, jumping, wall-jumping, stumbling, throwing and falling animations
 * while changing the level's shared scroll speed. The constructor registers six animations per
 * player in the shared animator manager, keyed by name plus animationNumber, and needs
 * ScrollingLevel.Me to exist already. Each frame Update copies the running texture's position,
 * places every other animation at a fixed offset from it, and then runs the jumping, speed-state,
 * bar, throwing, sliding and stumbling handlers before moving the player. Sliding, speed boosts
 * and wall jumps add to and subtract from ScrollingLevel.Me.speed in matched pairs, so each start
 * and end must stay paired. Other classes feed in events through Grounded,
 * ColissionWithConstraint, CollisionedWithBuilding and Die.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DrateDex;
using Microsoft.Xna.Framework.Graphics;
namespace Stealer
{
    /// <summary>
    /// The running texture's position is the only stored position; every other animation is
    /// repositioned from it in Update. Two separate enums track the player: which animation is
    /// shown, and whether a speed bar is in use.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// The player leaves fast or slow for usual only in ApplyStates, once the matching bar is
        /// inactive and the player is on the ground.
        /// </summary>
        public enum MovingStates
        {
            usual,
            fast,slow
        }
        /// <summary>
        /// Also the type of nextState, which holds a jump or slide pressed slightly too early;
        /// inverseJumping marks a wall jump that has reversed the level direction.
        /// </summary>
        public enum TextureStates
        { 
            move,dash,inverseJumping,jumping,doubleJumping,stumbling,throwing
        };
        /// <summary>
        /// ApplySliding ends a dash once slidingTimer reaches this value.
        /// </summary>
        private const float slidingDuration = 0.7f;//in seconds
        /// <summary>
        /// GainKnives adds this many knives per call.
        /// </summary>
        private const int knivesIncrease = 3;

        /// <summary>
        /// Shared between players, so every texture name carries animationNumber to keep each
        /// player's animations apart.
        /// </summary>
        private DrateDex.AnimatorManager manager;
        private Vector2 velocity = new Vector2(0, 0);
        /// <summary>
        /// The scroll speed restored when slow mode ends; it starts from the level speed and is
        /// overwritten whenever fast or slow mode begins.
        /// </summary>
        public float saveSpeed;
        /// <summary>
        /// The running animation's Speed, restored when slow mode ends; fast mode lowers that Speed
        /// by 0.015 and slow mode raises it by 0.015.
        /// </summary>
        public float saveTextureSpeed = 0.07f;
        /// <summary>
        /// While true, the jump button is in its hold window: each frame the button is held adds
        /// extra upward velocity, until release or 0.1 seconds pass.
        /// </summary>
        private bool canMakeDoubleJump;
        /// <summary>
        /// Measures the hold window; Grounded and the window's closing reset it to zero.
        /// </summary>
        private float increaseJumpTimer;
        /// <summary>
        /// Set by each constructor, so it points at the player built most recently.
        /// </summary>
        public static Player Me{ get; set; }
        /// <summary>
        /// Once set, nothing in this class clears it: input stops and ApplyCollision makes the
        /// player fall.
        /// </summary>
        private bool collisionedWithBuilding;
        public bool CollisionWithBuilding { get { return collisionedWithBuilding; } }
        private int knivesNo;
        public int KnivesNo{get{return knivesNo;}}
        /// <summary>
        /// Added to the player's position to get the point where a thrown knife appears.
        /// </summary>
        Vector2 knifeThrowingOffset = new Vector2(15, -6);
        /// <summary>
        /// Holds a buffered input (jumping or dash) or move when nothing is buffered; nextMoveErase
        /// counts down its lifetime.
        /// </summary>
        private TextureStates nextState;
        TextureStates currentTextureState;
        MovingStates currentMoveState;
        private float slidingTimer;
        public bool die;
        /// <summary>
        /// When false, Update only moves the player and runs no input handlers.
        /// </summary>
        public bool controlable = true;
        private int animationNumber;
        private DrateDex.Camera2D currentCamera;
        /// <summary>
        /// Time since the throw started; it is set to -1 after a knife spawns, so a second knife
        /// would need another 1.05 seconds in the throwing state.
        /// </summary>
        private float throwingTimer;
        /// <summary>
        /// Time spent sliding since the sliding cue last played.
        /// </summary>
        private float slidingSoundTimer;
        /// <summary>
        /// Seconds a buffered input stays valid; it is reset to 1 whenever an input is buffered.
        /// </summary>
        private float nextMoveErase = 1;

        private bool moved;
        bool dieAnimationFinished;
        /// <summary>
        /// Passed to every controller query and cast to PlayerIndex for vibration.
        /// </summary>
        public int ControlGamePad
        {
            get;
            set;
        }
        public bool DieAnimationFinished
        {
            get { return dieAnimationFinished; }
        }
        /// <summary>
        /// Copied from the running texture at the start of Update, so GetPosition lags any
        /// SetPosition or AddPosition call until the next Update.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// Measures how long the button has been held since a jump was buffered, up to 0.1 seconds.
        /// </summary>
        private float nextMoveJumpTimer;
        private bool canIncreaseNextJumpTall;
        /// <summary>
        /// Upward velocity and jump animation speed for the buffered jump; they start at -188 and
        /// 0.015 and grow while the button stays held.
        /// </summary>
        private float nextJumpVelocity;
        private float nextJumpTextureSpeed;
        /// <summary>
        /// Only the running animation is made Active here; the others get playAnimation but stay
        /// hidden until a state change activates them.
        /// </summary>
        public Player(DrateDex.AnimatorManager manager, int animationNumber, int controlGamePad, DrateDex.Camera2D camera)
        {
            this.animationNumber = animationNumber;
            // The value AddAnimation returns is used directly to set playAnimation on the dash
            // animation.
            manager.AddAnimation(5, 5, 0.033f, "Dash" + animationNumber, "sliding", false, false, false, 155, 68, 21).playAnimation = true;
            manager.AddAnimation(5, 3, saveTextureSpeed, "Player" + animationNumber, "running", true, true, false, 79, 62);
            manager.GetTexture("Player" + animationNumber).Speed = saveTextureSpeed;
            manager.GetTexture("Player" + animationNumber).Active = true;
            manager.GetTexture("Player" + animationNumber).playAnimation = true;

            manager.AddAnimation(4, 2, 0.02f, "Throwing" + animationNumber, "ThrowingKnife", false, false, false, 129, 85);
            manager.GetTexture("Throwing" + animationNumber).playAnimation = true;

            manager.AddAnimation(5, 5, saveTextureSpeed, "Jumping" + animationNumber, "rolling", true, false, false, 109, 98, 22);
            manager.GetTexture("Jumping" + animationNumber).playAnimation = true;

            manager.AddAnimation(5, 5, 0.02f, "Stumbling" + animationNumber, "stumbling", false, false, false, 150, 55);
            manager.GetTexture("Stumbling" + animationNumber).playAnimation = true;

            manager.AddAnimation(5, 5, 0.05f, "Falling" + animationNumber, "falling", false, false, false, 120, 125, 22);
            manager.GetTexture("Falling" + animationNumber).playAnimation = true;

            manager.AddAnimation(5, 3, 0.07f, "Dying" + animationNumber, "knockout", false, false, false, 110, 55);
            manager.GetTexture("Dying" + animationNumber).playAnimation = true;
            

            this.manager = manager;
            Me = this;
            // Reads the level speed, so ScrollingLevel.Me must be created before any player.
            saveSpeed = ScrollingLevel.Me.speed;

            ControlGamePad = controlGamePad;
            currentCamera = camera;
        }
        public bool GetCollisionedWithBuilding()
        {
            return collisionedWithBuilding;
        }
        public int GetAnimationNumber()
        {
            return animationNumber;
        }
        public TextureStates GetCurrentState()
        {
            return currentTextureState;
        }

        /// <summary>
        /// Stops the music and any vibration, then shows the dying animation, unless the player is
        /// already falling from a building collision, in which case the falling animation stays.
        /// </summary>
        public void Die()
        {
            die = true;
            BaseGame.Me.sound.GetCategory("Music").Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            GamePad.SetVibration((PlayerIndex)ControlGamePad, 0f, 0f);
            
            if (!collisionedWithBuilding)
            {
                GetActiveTexture().Active = false;
                DyingTexture.Active = true;
            }
            // Positive Y is downward here (jumps use negative values), so the player starts
            // sinking at 62.5.
            velocity.Y = 62.5f;
        }

        public DrateDex.AnimateTexture GetRunningTexture()
        {
            return manager.GetTexture("Player" + animationNumber);
        }
        /// <summary>
        /// Jumping, doubleJumping and inverseJumping all fall through to the Jumping texture; the
        /// falling and dying textures are never returned here.
        /// </summary>
        public DrateDex.AnimateTexture GetActiveTexture()
        {
            if (currentTextureState == TextureStates.dash)
                return manager.GetTexture("Dash" + animationNumber);
            if (currentTextureState == TextureStates.move)
                return manager.GetTexture("Player" + animationNumber);

            if (currentTextureState == TextureStates.stumbling)
                return manager.GetTexture("Stumbling" + animationNumber);
            if (currentTextureState == TextureStates.throwing)
                return manager.GetTexture("Throwing" + animationNumber);
                return manager.GetTexture("Jumping" + animationNumber);
        }
        public DrateDex.AnimateTexture GetStumblingTexture()
        {
            return manager.GetTexture("Stumbling" + animationNumber);
        }
        public DrateDex.AnimateTexture GetDashTexture()
        {
            return manager.GetTexture("Dash" + animationNumber);
        }
        public DrateDex.AnimateTexture GetJumpTexture()
        {
            return manager.GetTexture("Jumping" + animationNumber);
        }

        public DrateDex.AnimateTexture GetThorwingTexture()
        {
            return manager.GetTexture("Throwing" + animationNumber);
        }
        public Vector2 GetPosition()
        {
            return position;
        }

        /// <summary>
        /// Only the running texture is written; the other animations follow it on the next Update.
        /// </summary>
        public void SetPosition(Vector2 position)
        {
            manager.GetTexture("Player" + animationNumber).position = position;
            manager.GetTexture("Player" + animationNumber).position = position;
            
        }
        public void AddVelocity(float x, float y)
        {
            velocity += new Vector2(x, y);
        }
        public void AddPosition(float x, float y)
        {
            manager.GetTexture("Player" + animationNumber).position.X += x;
            manager.GetTexture("Player" + animationNumber).position.Y += y;

        }

        /// <summary>
        /// Guarded so that the sounds, vibration and animation swap happen only on the first hit.
        /// </summary>
        public void CollisionedWithBuilding()
        {
            if (collisionedWithBuilding)
                return;
            BaseGame.Me.sound.Play("Falling");
            BaseGame.Me.sound.Play("HitWall");
            collisionedWithBuilding = true;
            GamePad.SetVibration((PlayerIndex)ControlGamePad, 0f, .6f);
            GetActiveTexture().Active = false;
            FallingTexture.Active = true;
            // Stopping the scroll and zeroing vertical velocity lets ApplyCollision start the fall
            // from rest, with gravity at half strength.
            ScrollingLevel.Me.speed = 0;
            velocity.Y = 0;
        }
        public Vector2 GetVelocty()
        {
            return velocity;
        }
        /// <summary>
        /// Does nothing during a building fall, so the fall velocity survives.
        /// </summary>
        public void ClearVelocity()
        {
            if(!collisionedWithBuilding)
            velocity = Vector2.Zero;
        }
        /// <summary>
        /// Called on landing: an inverse jump flips the level direction back before the building
        /// check, so the direction is restored even during a fall.
        /// </summary>
        public void Grounded()
        {
            if(currentTextureState == TextureStates.inverseJumping)
            {
                ScrollingLevel.Me.InverseDirection();
                currentTextureState = TextureStates.move;
            }
            if (collisionedWithBuilding)
                return;
            // Dash, stumbling and throwing keep their own animations through a landing; other
            // states go back to running.
            if (currentTextureState != TextureStates.dash && currentTextureState != TextureStates.stumbling && currentTextureState != TextureStates.throwing && !die)
            {
                currentTextureState = TextureStates.move;
                GetRunningTexture().Active = true;
            }
            GetJumpTexture().DeActive();
            increaseJumpTimer = 0;
        }
        /// <summary>
        /// Hitting an obstacle while fast empties the energy bar, so ApplyStates drops to usual
        /// speed at the next grounded frame. If the player is already stumbling, only the vibration
        /// happens.
        /// </summary>
        public void ColissionWithConstraint()
        {
            GamePad.SetVibration((PlayerIndex)ControlGamePad, 0.6f, 0.3f);
            if (currentMoveState == MovingStates.fast)
            {
                EnergyBarsManager.Me.value = 0;
            }
            if (currentTextureState != TextureStates.stumbling)
            {
                // The old animation is hidden before the state changes, because GetActiveTexture
                // picks its texture from the current state.
                GetActiveTexture().Active = false;
                if(currentTextureState == TextureStates.jumping)
                {
                    // Hitting an obstacle mid-jump adds 125 of upward velocity.
                    velocity.Y -= 2.5f * 50;
                }
                currentTextureState = TextureStates.stumbling;
                GetStumblingTexture().DeActive();
                GetStumblingTexture().Active = true;
                BaseGame.Me.sound.Play("PlayerDishCrash");
            }

        }
        public TextureStates GetState()
        {
            return currentTextureState;
        }

        public MovingStates GetSpeedState()
        {
            return currentMoveState;
        }
        
        /// <summary>
        /// If a dash is already active, EndDashMove first takes back its 312.5 of speed. Each
        /// caller then adds 312.5 again, so chained slides never stack more than one boost.
        /// </summary>
        public void ActiveSlideMove()
        {
            if (manager.IsActive("Dash" + animationNumber))
            {
                EndDashMove();
            }
            slidingTimer = 0;
                GetDashTexture().DeActive();
                if(currentTextureState == TextureStates.stumbling)
                {
                    GetStumblingTexture().DeActive();
                }
                // Still runs under the old state, so this reaches whatever animation was showing
                // before the dash.
                GetActiveTexture().DeActive();
                manager.GetTexture("Dash" + animationNumber).DeActive();
                manager.ActiveAnimation("Dash" + animationNumber);
                GetThorwingTexture().DeActive();
                currentTextureState = TextureStates.dash;
                GetRunningTexture().Active = false;
        }
        public void ActiveJumpMove()
        {
            manager.ActiveAnimation("Jumping" + animationNumber);
            GetRunningTexture().Active = false;
        }
        /// <summary>
        /// Subtracts 312.5 (50*2.5*2.5), mirroring the amount each slide adds in ApplySliding;
        /// every end must pair with exactly one start, or the scroll speed drifts.
        /// </summary>
        public void EndDashMove()
        {
            slidingTimer = 0;
            GetDashTexture().Active = false;
            GetRunningTexture().Active = true;
            ScrollingLevel.Me.speed -= 50*2.5f*2.5f;
            currentTextureState = TextureStates.move;
        }


        public void GainKnives()
        {
            knivesNo += knivesIncrease;
        }
        public int GetKnives()
        {
            return knivesNo;
        }
        public void SetKnives(int KnivesNo)
        {
            knivesNo = KnivesNo;
        }
        /// <summary>
        /// Velocity is negative for upward motion. The call opens the hold window, removes any dash
        /// boost, and hides the old animation before switching to jumping.
        /// </summary>
        public void Jump(float Velocity,float textureSpeed)
        {
            velocity.Y = Velocity;
            canMakeDoubleJump = true;
            if (currentTextureState == TextureStates.dash)
            {
                EndDashMove();
            }
            GetActiveTexture().Active = false;

            GetJumpTexture().Speed = textureSpeed;
            GetJumpTexture().DeActive();
            ActiveJumpMove();

            currentTextureState = TextureStates.jumping;
            GamePad.SetVibration((PlayerIndex)ControlGamePad, 0, 0);
            BaseGame.Me.sound.Play("Jumping");
        }
        /// <summary>
        /// With a gamepad this handles buffered jumps, normal jumps, double jumps and early-press
        /// buffering; the keyboard has a simpler path without buffering. The hold window, landing
        /// after an inverse jump, and wall jumps apply to both.
        /// </summary>
        void ApplyJumping(ref float timeDelta)
        {
            if (controller.IsConnected(ControlGamePad))
            {
                if (nextState == TextureStates.jumping)
                {
                    // The lifetime is checked before this frame's decrement, so a buffer set with
                    // 1 second clears on the first frame after it runs out.
                    if (nextMoveErase <= 0)
                    {
                        nextState = TextureStates.move;

                    }
                    // The buffered jump fires once the player is running or falling and near the
                    // ground, using the velocity that built up while the button was held.
                    if ((currentTextureState == TextureStates.move || velocity.Y >= 0f) && CollisionManager.onGroundDistance() && currentTextureState != TextureStates.inverseJumping)
                    {
                        Jump(nextJumpVelocity, nextJumpTextureSpeed);
                        nextState = TextureStates.move;
                    }
                    nextMoveErase -= timeDelta;

                    // Each held frame within 0.1 seconds makes the buffered jump 10 higher and
                    // adds 0.006 to its animation speed; for example, 6 held frames take -188 to
                    // -248.
                    if (canIncreaseNextJumpTall)
                    {
                        nextMoveJumpTimer += timeDelta;
                        if (controller.ButtonUp(Microsoft.Xna.Framework.Input.Buttons.A, ControlGamePad) || nextMoveJumpTimer >= 0.1f)
                        {
                            canIncreaseNextJumpTall = false;
                            nextMoveJumpTimer = 0;
                        }
                        if (AKeyboard.ButtonPressed(Keys.Space) || controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.A, ControlGamePad))
                        {
                            nextJumpVelocity -= 10;
                            nextJumpTextureSpeed+= 0.006f;
                        }
                    }
                }
                // Needs A pressed on this frame with DPad-left not held, so pressing both for a
                // wall jump does not also start a normal jump.
                if (controller.ButtonPressedFrame(Microsoft.Xna.Framework.Input.Buttons.A, ControlGamePad) && !controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadLeft, ControlGamePad) && currentTextureState != TextureStates.inverseJumping )
                {
                    bool onGround = CollisionManager.onGroundDistance();
                    if ((currentTextureState == TextureStates.move || velocity.Y >= 0f) && onGround)
                    {
                        Jump(-188f, 0.015f);
                    }
                    else
                    if (currentTextureState == TextureStates.jumping)
                    {
                        // Downward speed is dropped to zero before subtracting 400, so a gamepad
                        // double jump leaves vertical velocity at -400 or less however fast the
                        // player was falling.
                        velocity.Y = MathHelper.Clamp(velocity.Y, float.MinValue, 0);//float.MinValue is here in case movement changes later
                        velocity.Y -= 400;
                        canMakeDoubleJump = false;
                        currentTextureState = TextureStates.doubleJumping;

                        GetJumpTexture().Speed = 0.07f;

                        BaseGame.Me.sound.Play("Jumping");
                    }
                    else if (!onGround && velocity.Y >= 0f && nextState != TextureStates.jumping)
                    {
                        nextState = TextureStates.jumping;
                        canIncreaseNextJumpTall = true;
                        nextJumpVelocity = -188f;
                        nextJumpTextureSpeed = 0.015f;
                        nextMoveErase = 1;
                    }
                }
            }
            else
            {
                // The keyboard path does not buffer. Its jump condition accepts the move state
                // without a ground check, and its double jump subtracts 375 from the current
                // velocity without clamping.
                if (AKeyboard.KeyPressedFrame(Keys.Space))
                {
                    if ((currentTextureState == TextureStates.move || (CollisionManager.onGroundDistance() && velocity.Y >= 0f)))
                    {
                        Jump(-188f, 0.015f);
                    }
                    else
                        if (currentTextureState == TextureStates.jumping)
                        {
                            velocity.Y -= 2.5f * 150;
                            canMakeDoubleJump = false;
                            currentTextureState = TextureStates.doubleJumping;

                            GetJumpTexture().Speed = 0.07f;

                            BaseGame.Me.sound.Play("Jumping");
                        }
                }
            }
            #region Double Jump
            // Only the first jump uses this window, because a double jump clears the flag. Each
            // held frame adds 93.75 upward and 0.006 to the jump animation speed, so 6 frames add
            // 562.5.
            if (canMakeDoubleJump)
            {
                increaseJumpTimer += timeDelta;

                if (AKeyboard.ButtonPressed(Keys.Space)||controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.A, ControlGamePad))
                {
                    velocity.Y -= 2.5f * 37.5f;
                    GetJumpTexture().Speed += 0.006f;
                }
                if (controller.IsConnected(ControlGamePad))
                {
                    if (controller.ButtonUp(Microsoft.Xna.Framework.Input.Buttons.A, ControlGamePad) || increaseJumpTimer >= 0.1f)
                    {
                        canMakeDoubleJump = false;
                        increaseJumpTimer = 0;
                    }

                }
                else
                    if (AKeyboard.ButtonUp(Keys.Space) || increaseJumpTimer >= 0.1f)
                    {
                        canMakeDoubleJump = false;
                        increaseJumpTimer = 0;
                    }
            }
            #endregion
            #region Inverse Jump
            // Grounded makes the same flip-back. Both check for inverseJumping and then clear it,
            // so the direction is reversed only once per landing.
            if (currentTextureState == TextureStates.inverseJumping && CollisionManager.onGroundDistance())
            {
                    currentTextureState = TextureStates.move;
                    ScrollingLevel.Me.InverseDirection();
            }
            ApplyInverseJumping(ref timeDelta);
            #endregion
        }
        /// <summary>
        /// Left input while jumping or double jumping, with a building just ahead, starts a wall
        /// jump at -600 and reverses the level. Right input during an inverse jump in single
        /// player, with a building on the reversed side, jumps back at -750 and restores the
        /// direction without a hold window.
        /// </summary>
        void ApplyInverseJumping(ref float timeDelta)
        {
            AnimateTexture currentTexture = GetRunningTexture();
            if (AKeyboard.ButtonPressed(Keys.Left) || controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadLeft, ControlGamePad)
                 ||  controller.LeftThumbStickX(ControlGamePad) <-0.5f)
            {
                // The test box is pushed ahead by twice this frame's scroll distance and lifted 15
                // pixels. Its size is the source size minus the texture's width and height
                // decreases.
                Rectangle playerRec = new Rectangle((int)(currentTexture.position.X) + (int)(ScrollingLevel.Me.speed * 2 *timeDelta), (int)currentTexture.position.Y-15,
                    currentTexture.SourceWidth - currentTexture.widthDecrease, currentTexture.SourceHeight - currentTexture.heightDecrease);
                if (CollisionManager.CheckBuildingsCollision(playerRec) && (currentTextureState == TextureStates.jumping || currentTextureState == TextureStates.doubleJumping))
                {
                    velocity.Y = -600;
                    ScrollingLevel.Me.InverseDirection();
                    currentTextureState = TextureStates.inverseJumping;
                    ActiveJumpMove();

                    GetJumpTexture().Speed = 0.04f;
                }
            }
            else
                if (AKeyboard.ButtonPressed(Keys.Right) && currentTextureState == TextureStates.inverseJumping ||
                    ((controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.DPadRight, ControlGamePad) || controller.LeftThumbStickX(ControlGamePad) > 0.5f) && currentTextureState == TextureStates.inverseJumping))
            {
                if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.SinglePlayer)
                {
                    Rectangle playerRec = new Rectangle((int)(currentTexture.position.X), (int)currentTexture.position.Y-5,
                        currentTexture.SourceWidth - currentTexture.widthDecrease, currentTexture.SourceHeight - currentTexture.heightDecrease);
                    if (CollisionManager.CheckInverseBuildingsCollision(playerRec))
                    {
                        velocity.Y = -750;
                        ScrollingLevel.Me.InverseDirection();
                        currentTextureState = TextureStates.jumping;
                        ActiveJumpMove();
                        canMakeDoubleJump = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets motion blur to 187.5 in fast mode and 625 otherwise, and drains the active bar each
        /// frame. Leaving fast subtracts the 187.5 that ApplyBarsMove added; leaving slow restores
        /// the saved speed and texture speed exactly.
        /// </summary>
        void ApplyStates()
        {
            if (currentMoveState == MovingStates.fast)
            {
                BaseGame.Me.motionBlurValue = .6f*2.5f*2.5f * 50;
                if (!EnergyBarsManager.Me.active)
                {
                    if (CollisionManager.onGround())
                    {
                        currentMoveState = MovingStates.usual;
                        ScrollingLevel.Me.speed -= 75*2.5f;
                        GetRunningTexture().Speed += 0.015f;
                    }
                }
                else
                {
                    EnergyBarsManager.Me.Used();
                }
            }
            else
                if (currentMoveState == MovingStates.slow)
                {
                    BaseGame.Me.motionBlurValue = 100*2.5f*2.5f;
                    if (!SlowingBar.Me.active)
                    {
                        if (CollisionManager.onGround())
                        {
                            currentMoveState = MovingStates.usual;
                            ScrollingLevel.Me.speed = saveSpeed;
                            GetRunningTexture().Speed = saveTextureSpeed;
                        }
                    }
                    else
                    {
                        SlowingBar.Me.Used();
                    }
                }
                else
                    BaseGame.Me.motionBlurValue = 100 * 2.5f * 2.5f;
        }
        /// <summary>
        /// Single-player only. The energy-bar input wins over the slowing-bar input when both are
        /// held, and either mode can start only from usual speed.
        /// </summary>
        void ApplyBarsMove(float timeDelta)
        {
            if (AKeyboard.ButtonPressed(Keys.X) ||controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.RightShoulder, ControlGamePad))
            {
                if (EnergyBarsManager.Me.active && currentMoveState == MovingStates.usual)
                {
                    BaseGame.Me.sound.Play("SpeedUp");
                    currentMoveState = MovingStates.fast;
                    saveTextureSpeed = GetRunningTexture().Speed;
                    GetRunningTexture().Speed -= 0.015f;
                    saveSpeed = ScrollingLevel.Me.speed;
                    // Adds 187.5; ApplyStates subtracts the same amount when fast mode ends.
                    ScrollingLevel.Me.speed += 75*2.5f;
                }
            }
            else
                if (AKeyboard.ButtonPressed(Keys.Z) || controller.ButtonPressed(Microsoft.Xna.Framework.Input.Buttons.LeftShoulder, ControlGamePad))
                {
                    if (SlowingBar.Me.active && currentMoveState == MovingStates.usual)
                    {
                        currentMoveState = MovingStates.slow;
                        saveTextureSpeed = GetRunningTexture().Speed;
                        GetRunningTexture().Speed += 0.015f;
                        // For example, a level speed of 500 during a dash reads 812.5, so 500 is
                        // saved. The slide's end then removes 312.5, and leaving slow mode puts
                        // the speed back at 500.
                        saveSpeed = ScrollingLevel.Me.speed - (currentTextureState == TextureStates.dash ? 50*2.5f*2.5f : 0);//a slide takes its speed back when it ends
                        ScrollingLevel.Me.speed -= 75*2.5f;
                    }
                }
            // Runs every frame to keep the music loop's pitch matched to the speed state; fast
            // mode also sets its volume to 1.
            if (currentMoveState == MovingStates.slow)
            {
                BaseGame.Me.aSound.SetPitch("ThiefEscape.wav", -0.15f);
            }
            else if (currentMoveState == MovingStates.fast)
            {
                BaseGame.Me.aSound.SetVolume("ThiefEscape.wav", 1f);
                BaseGame.Me.aSound.SetPitch("ThiefEscape.wav", 0.1f);
            }
            else
            {
                BaseGame.Me.aSound.SetPitch("ThiefEscape.wav", 0);
            }
        }
        /// <summary>
        /// During a building fall the player drifts against the scroll. With the speed at zero this
        /// is -1 per second, and half gravity is added each frame. Otherwise the player moves only
        /// when CollisionManager reports no collision for this frame's displacement. The camera
        /// follows vertical motion at 1/3.5 of its rate.
        /// </summary>
        void ApplyCollision(float timeDelta)
        {
            if (collisionedWithBuilding)
            {
                velocity.X = -(ScrollingLevel.Me.speed+1);


                // Gravity is added per frame, not scaled by timeDelta.
                velocity.Y += CollisionManager.gravity / 2;

                currentCamera.position.Y += (velocity.Y / 3.5f) * timeDelta;
                GetRunningTexture().position += velocity * timeDelta;
            }
            else
                if (!CollisionManager.checkMyCollision(velocity * timeDelta,timeDelta))
                {
                    currentCamera.position.Y += (velocity.Y / 3.5f) * timeDelta;
                    GetRunningTexture().position += velocity * timeDelta;
                }

            // Death counts as finished once both the dying and falling animations are either
            // stopped or hidden.
            if (die)
            {
                if (!DyingTexture.playAnimation||!DyingTexture.Active)
                {
                    if (!FallingTexture.playAnimation || !FallingTexture.Active)
                    {
                        dieAnimationFinished = true;
                    }
                }
            }
        }
        /// <summary>
        /// A press needs at least one knife and is ignored during an inverse jump. The knife spawns
        /// and is counted 0.05 seconds after the throw starts, not on the press, and the state
        /// returns to running when the throwing animation stops playing.
        /// </summary>
        void ApplyThrowing(ref float timeDelta)
        {
            #region Throwing
            if (knivesNo > 0)
                if (AKeyboard.KeyPressedFrame(Keys.RightControl) || controller.ButtonPressedFrame(Microsoft.Xna.Framework.Input.Buttons.X , ControlGamePad))
                {
                    if (currentTextureState != TextureStates.inverseJumping)
                    {
                        if (currentTextureState == TextureStates.dash)
                        {
                            EndDashMove();
                        }
                        BaseGame.Me.sound.Play("KnifeThrow");
                        GetActiveTexture().Active = false;

                        GetThorwingTexture().DeActive();
                        GetThorwingTexture().playAnimation = true;
                        manager.ActiveAnimation("Throwing" + animationNumber);
                        currentTextureState = TextureStates.throwing;
                        throwingTimer = 0;
                    }
                }
            if (currentTextureState == TextureStates.throwing)
            {
                throwingTimer += timeDelta;
                if (throwingTimer >= 0.05f)
                {
                    knivesNo--;
                    KnivesManager.Me.AddKnife(GetPosition() + knifeThrowingOffset);
                    // The -1 makes the timer climb for another 1.05 seconds before reaching the
                    // spawn threshold again.
                    throwingTimer = -1;
                }
                if (!GetThorwingTexture().playAnimation)
                {
                    currentTextureState = TextureStates.move;
                    GetRunningTexture().Active = true;
                    GetThorwingTexture().Active = false;
                }
            }
            else
            {
                // Outside the throwing state the timer is reset, so the next throw starts counting
                // from zero.
                throwingTimer = 0;
            }
            #endregion
        }
        /// <summary>
        /// While dashing, the sliding cue is replayed each time 0.1 seconds of sliding pass.
        /// Otherwise the cue is stopped, but in multiplayer only if the other player is not
        /// dashing, because both players share one cue name. Slides add 312.5 to the level speed
        /// and end after slidingDuration.
        /// </summary>
        void ApplySliding(ref float timeDelta)
        {
            if (slidingSoundTimer > 0.1f)
            {
                BaseGame.Me.sound.PlayCue("Sliding");
                slidingSoundTimer = 0f;
            }
                
            if (currentTextureState == TextureStates.dash)
            {
                slidingSoundTimer += timeDelta;
            }
            else
                if (BaseGame.Me.sound.Present("Sliding"))
                {
                    if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.MultiPlayer)
                    {
                        if ((this == Multiplayer.MultiMe.Player2 ? Multiplayer.MultiMe.Player1 : Multiplayer.MultiMe.Player2).currentTextureState != TextureStates.dash && BaseGame.Me.sound.CuePlaying("Sliding"))
                        {
                            BaseGame.Me.sound.StopCue("Sliding");
                        }
                    }
                    else
                        if (BaseGame.Me.sound.CuePlaying("Sliding"))
                        {
                            BaseGame.Me.sound.StopCue("Sliding");
                        }

                }
            #region Sliding

            if (controller.IsConnected(ControlGamePad))
            {
                #region Next
                // A buffered slide fires when the player lands on a block type other than
                // fallingbuilding, and expires when its lifetime runs out.
                if (nextState == TextureStates.dash && currentTextureState != TextureStates.inverseJumping)
                {
                    nextMoveErase -= timeDelta;

                    if (nextMoveErase <= 0)
                    {
                        nextState = TextureStates.move;

                    }
                    // A null type means the player is not on the ground.
                    Block.BlockType? currentType = CollisionManager.OnGroundType();
                    if ((currentTextureState == TextureStates.move || currentTextureState == TextureStates.stumbling || velocity.Y >= 0f) && currentType != null)
                    {

                        // Gamepad slides can restart an existing dash after 0.4 seconds; the
                        // keyboard path needs 0.45.
                        if (currentTextureState != TextureStates.dash || slidingTimer > 0.4f)
                        {
                            if (currentType != Block.BlockType.fallingbuilding || currentType == null)
                            {
                                slidingSoundTimer = 0f;
                                ActiveSlideMove();
                                // The 312.5 added here is taken back by the matching EndDashMove.
                                ScrollingLevel.Me.speed += 50*2.5f*2.5f;

                                nextState = TextureStates.move;
                                nextMoveErase = 1;
                            }
                        }
                    }
                }
                #endregion
                if (controller.ButtonPressedFrame(Microsoft.Xna.Framework.Input.Buttons.RightTrigger, ControlGamePad) && currentTextureState != TextureStates.inverseJumping)
                {
                    Block.BlockType? currentType = CollisionManager.OnGroundType();
                    if ((currentTextureState == TextureStates.move || currentTextureState == TextureStates.stumbling || velocity.Y >= 0f) && currentType != null)
                    {
                        if (currentTextureState != TextureStates.dash || slidingTimer > 0.4f)
                        {
                            if (currentType != Block.BlockType.fallingbuilding || currentType == null)
                            {
                                slidingSoundTimer = 0f;
                                ActiveSlideMove();
                                ScrollingLevel.Me.speed += 50*2.5f*2.5f;
                            }
                        }
                    }
                    // A press in the air buffers the slide instead of dropping it.
                    if (currentType == null)
                    {
                        nextState = TextureStates.dash;
                    }
                }
            }
            else
                if (AKeyboard.KeyPressedFrame(Keys.Down))
                {
                    if (currentTextureState == TextureStates.move || currentTextureState == TextureStates.stumbling ||
                        (currentTextureState == TextureStates.dash && slidingTimer > 0.45f))
                    {
                        Block.BlockType? currentType = CollisionManager.OnGroundType();
                        if (currentType != Block.BlockType.fallingbuilding && currentType != null)
                        {
                            slidingSoundTimer = 0f;
                            ActiveSlideMove();
                            ScrollingLevel.Me.speed += 50*2.5f*2.5f;
                        }
                    }
                }
            // For example, at 60 frames per second a dash lasts about 42 frames before it ends.
            if (currentTextureState == TextureStates.dash)
            {
                slidingTimer += timeDelta;
                if (slidingTimer >= slidingDuration)
                {
                    EndDashMove();
                }
            }
            #endregion     
        }
        /// <summary>
        /// Stumbling lasts exactly as long as its animation plays, then running resumes and the
        /// vibration set by ColissionWithConstraint is cleared.
        /// </summary>
        void HandleStumblingState()
        {
            #region Stumbling
            if (currentTextureState == TextureStates.stumbling && !GetStumblingTexture().playAnimation)
            {
                currentTextureState = TextureStates.move;

                GetRunningTexture().Active = true;
                GamePad.SetVibration((PlayerIndex)ControlGamePad, 0, 0);
            }
            #endregion
        }
        /// <summary>
        /// Repositions every animation, then runs the input handlers in a fixed order, with
        /// movement last so that velocity changes made this frame take effect. Jumping runs before
        /// sliding, so a jump can end a dash before any slide check.
        /// </summary>
        public void Update(ref float timeDelta)
        {
            
            position = manager.GetTexture("Player" + animationNumber).position;

            // Each offset places an animation frame relative to the running texture's top-left
            // position.
            GetStumblingTexture().position = position + new Vector2(-35, 10);
            GetDashTexture().position = position + new Vector2(0, 2);
            GetJumpTexture().position = position + new Vector2(0, -1);
            GetThorwingTexture().position = position + new Vector2(-10, -12);
            FallingTexture.position = position + new Vector2(-15, -12);
            DyingTexture.position = position + new Vector2(-10, -5);

            // Without control the player only moves; once the current animation stops playing, the
            // state returns to running.
            if (!controlable || die || collisionedWithBuilding)
            {
                ApplyCollision(timeDelta);

                if (!GetActiveTexture().playAnimation)
                {
                    GetRunningTexture().Active = true;
                    currentTextureState = TextureStates.move;
                }
                return;
            }
            ApplyJumping(ref timeDelta);
            ApplyStates();
            // Speed bars exist only in single player.
            if (BaseGame.Me.CurrentGameState == BaseGame.gameStates.SinglePlayer)
                ApplyBarsMove(timeDelta);
            ApplyThrowing(ref timeDelta);
            ApplySliding(ref timeDelta);
            HandleStumblingState();
            ApplyCollision(timeDelta);
        }
        /// <summary>
        /// Used directly by Die, CollisionedWithBuilding and ApplyCollision, because
        /// GetActiveTexture never returns it.
        /// </summary>
        private DrateDex.AnimateTexture FallingTexture
        {
            get { return manager.GetTexture("Falling" + animationNumber); }
        }
        private DrateDex.AnimateTexture DyingTexture
        {
            get { return manager.GetTexture("Dying" + animationNumber); }
        }
    }
}
