/*
 * Keeps a shared list of tutorial events that scroll with the level and, once the player reaches
 * one, show a coach speech bubble and an instruction box with a button icon. Events are added with
 * a position, two texts and the buttons or key that end them. Update scrolls them and activates
 * the first one the player touches, telling SinglePlayer. Draw types out the coach words one
 * character per call and picks a bubble layout from how many events have been removed so far.
 * MoveToPoint and the static Remove both take events out and add to that count, so removals change
 * where later bubbles appear.
 */
using DrateDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace Stealer
{
    /// <summary>
    /// Holds all the events in the game that appear on the side of the ground.  Only available for single player modes.
    /// </summary>
    public class EventsManager
    {
        /// <summary>
        /// Static, so every EventsManager instance sees the same events; the constructor resets the
        /// removal count but not this list, which only Clear empties.
        /// </summary>
        static List<Event> events = new List<Event>();
        /// <summary>
        /// Draw picks the bubble from this count: below 5 uses bubble2 at the top, 10 to 14 uses
        /// bubble1 lower down, and every other value (5 to 9, or 15 and up) uses bubble1 at the
        /// top.
        /// </summary>
        static int eventsRemoved = 0;//Tells how many events are removed so calculate the size of bubble appeariung
        public enum PictureDrawn { RT, A,ATwo, Left, Right,RB,LB,None,X };//Pictures to indicate which button to do something
        public static EventsManager Me;

        /// <summary>
        /// Reset at the start of each Draw and set again only while an active event with the LB
        /// picture is being drawn, so it holds for that frame only.
        /// </summary>
        public bool slowDownEvent;//Makes player slow down
        ATexture textures;

        public bool WordsFinished
        {
            get { return wordsFinished; }
        }

        /// <summary>
        /// Written by Draw for each active event it visits, so with several active events it
        /// reflects the last one in the list.
        /// </summary>
        private bool wordsFinished;

        public EventsManager(ATexture aTexture)
        {
            eventsRemoved = 0;
            Me = this;
            textures = aTexture;
        }

        public void Load()
        {
            // Registers the icon textures that Draw looks up by these same names for each
            // PictureDrawn value.
            textures.Add("RT");
            textures.Add("XButton");
            textures.Add("AButton");
            textures.Add("arrow-left");
            textures.Add("arrow-right");
            textures.Add("rb");
            textures.Add("button-lb");
        }

        public void Add(Vector2 position, string instruction, string coachWords, Buttons endButtons, Keys endKeys)
        {
            // Same as the fuller overload but with no button picture; Draw shows no icon for None.
            Add(position,instruction,coachWords,endButtons,endKeys,PictureDrawn.None);
        }

        public void Add(Vector2 position, string instruction, string coachWords, Buttons endButtons, Keys endKeys, PictureDrawn pictureDrawn)
        {
            Event _event = new Event();
            // Each event is a strip 50 wide and 1000 tall whose top-left corner is at the given
            // position.
            _event.rectangle = new Rectangle((int)position.X, (int)position.Y, 50, 1000);
            _event.instructions = instruction;
            _event.coachWords = coachWords;
            _event.DeActiveButton1 = endButtons;
            _event.DeActiveKeys = endKeys;
            _event.pictureDrawn = pictureDrawn;
            events.Add(_event);
        }

        public void Add(Vector2 position, string instruction, string coachWords, Buttons endButtons, Buttons anotherEndButton, Keys endKeys, PictureDrawn pictureDrawn)
        {
            Event _event = new Event();
            _event.rectangle = new Rectangle((int)position.X, (int)position.Y, 50, 1000);
            _event.instructions = instruction;
            _event.coachWords = coachWords;
            _event.DeActiveButton1 = endButtons;
            // The only overload that sets a second ending button.
            _event.DeActiveButton2 = anotherEndButton;
            _event.DeActiveKeys = endKeys;
            _event.pictureDrawn = pictureDrawn;
            events.Add(_event);
        }

        public void Clear()
        {
            events.Clear();
        }

        /// <summary>
        /// Check if player collides with an event.  If does make the event active.
        /// </summary>
        /// <param name="timeDelta"></param>
        public void Update(ref float timeDelta)
        {
            for (int i = 0; i < events.Count; i++)
            {
                // Stops at the first event the player collides with, so events after it in the
                // list are not scrolled on that frame.
                if (CollisionManager.CheckPlayerEventCollision(events[i]))
                {
                    events[i].active = true;
                    SinglePlayer.Me.SetEvent(true);
                    return;
                }
                else
                {
                    // Rectangle is a value type, so it is copied, shifted and assigned back. With
                    // speed 300 and timeDelta 0.016 the shift is Convert.ToInt32(4.8), which
                    // rounds to 5 pixels.
                    Rectangle rect = events[i].rectangle;
                    rect.X -= Convert.ToInt32(ScrollingLevel.Me.speed * timeDelta);
                    events[i].rectangle = rect;
                }
            }
        }

        public void UpdateEvents()
        {
            for (int i = 0; i < events.Count; i++)
            {
                events[i].Update();
            }
        }

        /// <summary>
        /// Moves the events to point so the world can appear then remove any event that is off the screen.
        /// </summary>
        /// <param name="point"></param>
        public void MoveToPoint(float point)
        {
            for (int i = 0; i < events.Count; i++)
            {
                // The extra 200 is added to every shift this method makes.
                events[i].MoveToPoint(point + 200);

                // Removes any event whose X is under 300 after the shift; i is stepped back so the
                // event that slides into this slot is still checked.
                if (events[i].rectangle.X - 300 < 0)
                {
                    eventsRemoved++;
                    events.Remove(events[i]);
                    i--;
                }
            }
        }

        public int GetCount()
        {
            return events.Count;
        }

        public static void Remove(Event evented)
        {
            events.Remove(evented);
            // Counted like removals in MoveToPoint, so it also affects which bubble layout Draw
            // chooses.
            eventsRemoved++;
        }

        /// <summary>
        /// Draws all events if active.  Would add word if the word ins't finished.  Also draws instructions to the bubble.
        /// </summary>
        public void Draw()
        {
            slowDownEvent = false;
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].active)
                {
                    // Typewriter effect: each Draw call appends one more character, so coach words
                    // of 40 characters take 40 calls to show in full.
                    if (events[i].currentCharacter < events[i].coachWords.Length)
                    {
                        events[i].writtenWord += events[i].coachWords[events[i].currentCharacter];
                        events[i].currentCharacter++;
                        wordsFinished = false;
                    }
                    else
                    {
                        wordsFinished = true;
                    }

                    if (eventsRemoved < 5)
                    {
                        textures.Draw("bubble2", 90, 125, 650, 181);
                        SinglePlayer.Me.text.Draw(events[i].writtenWord, new Vector2(95,140),Color.Black);
                    }
                    else if (eventsRemoved > 9 && eventsRemoved < 15)
                    {
                        textures.Draw("bubble1", 80, 265, 560, 181);
                        SinglePlayer.Me.text.Draw(events[i].writtenWord, new Vector2(190, 280),Color.Black);
                    }
                    else
                    {
                        textures.Draw("bubble1", 80, 125, 560, 181);
                        SinglePlayer.Me.text.Draw(events[i].writtenWord, new Vector2(190, 140),Color.Black);
                    }
                    
                    Vector2 writingSize = SinglePlayer.Me.text.Font.MeasureString(events[i].instructions);
                    // Box width is the text width plus 220, or 500 when the measured width is 10
                    // or less. For text 300 wide the box is 520 wide and drawn from 540, centred
                    // on 800.
                    int extraSpace = (int)(writingSize.X > 10 ? writingSize.X + 220 : 500);

                    textures.Draw("bubbletutorial", 800 - extraSpace / 2, 480, extraSpace, 100, Color.White);
                    // Centres the instruction text on x 800, so 300-wide text starts at 650; the
                    // icons below are placed to the left of this start.
                    Vector2 writingPosition = new Vector2(800 - writingSize.X / 2, 490);
                    SinglePlayer.Me.text.Draw(events[i].instructions, writingPosition,Color.Black,0f,Vector2.Zero);

                    // Instructions containing Hold skip the continue prompt.
                    if (!events[i].instructions.Contains("Hold"))
                    {
                        SinglePlayer.Me.text.Draw("Press A to continue", new Vector2(660, 537),Color.Black);
                    }
                    if (events[i].pictureDrawn == PictureDrawn.A)
                    {
                        textures.Draw("AButton", writingPosition.X - 40, writingPosition.Y - 5, 40, 50);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.RT)
                    {
                        textures.Draw("RT", writingPosition.X - 50, writingPosition.Y, 40, 40);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.X)
                    {
                        textures.Draw("XButton", writingPosition.X - 40, writingPosition.Y - 5, 40, 50);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.ATwo)
                    {
                        textures.Draw("AButton", writingPosition.X - 40, writingPosition.Y - 5, 40, 50);
                        // ATwo draws a second A icon 40 pixels further left, just beside the
                        // first.
                        textures.Draw("AButton", writingPosition.X - 80, writingPosition.Y - 5, 40, 50);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.Left)
                    {
                        textures.Draw("arrow-left", writingPosition.X - 50, writingPosition.Y - 5, 40, 50);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.Right)
                    {
                        textures.Draw("arrow-right", writingPosition.X - 50, writingPosition.Y - 5, 40, 50);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.RB)
                    {
                        textures.Draw("rb", writingPosition.X - 80, writingPosition.Y- 10, 60, 60);
                    }
                    else if (events[i].pictureDrawn == PictureDrawn.LB)
                    {
                        // Only the LB picture sets slowDownEvent.
                        slowDownEvent = true;
                        textures.Draw("button-lb", writingPosition.X - 70, writingPosition.Y  +5 , 60, 30);
                    }
                }
            }
        }
    }
}
