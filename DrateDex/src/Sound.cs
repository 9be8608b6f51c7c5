using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

using Microsoft.Xna.Framework;

namespace DrateDex
{
    /// <summary>
    /// Wraps one XACT engine with a wave bank and a sound bank under Content\path. The bank file
    /// names are fixed, and only the settings file takes fileName.
    /// </summary>
    public class Sound
    {

        WaveBank waveBK;
        SoundBank SoundBK;
        AudioEngine AudioEng;
        /// <summary>
        /// Parallel to CuePaths: CuePaths[i] names Cue[i]. Only PlayCue adds entries.
        /// </summary>
        List<Cue> Cue;
        List<string> CuePaths;
        public Sound(string path, string fileName)
        {
            AudioEng = new AudioEngine("Content\\" + path + "\\" + fileName + ".xgs");
            waveBK = new WaveBank(AudioEng, "Content\\" + path + "\\Wave Bank.xwb");
            SoundBK = new SoundBank(AudioEng, "Content\\" + path + "\\Sound Bank.xsb");
            CuePaths = new List<string>();
            Cue = new List<Cue>();
        }
        /// <summary>
        /// Play the Cue in the Sound-Bank And Wave-Banks.
        /// </summary>
        /// <param name="CueName">The Name of the Cue.</param>
        public void PlayCue(string CueName)
        {
            // The first call for a name fetches its cue and keeps it, so the pause, resume, stop
            // and query members can find it later.
            if (!(CuePaths.Contains(CueName)))
            {
                CuePaths.Add(CueName);
                Cue.Add(SoundBK.GetCue(CueName));
            }
            // A stopped cue is not played again. It is disposed and replaced with a fresh cue from
            // the sound bank.
            if (Cue[CuePaths.IndexOf(CueName)].IsStopped == true)
            {
                Cue[CuePaths.IndexOf(CueName)].Dispose();
                Cue[CuePaths.IndexOf(CueName)] = SoundBK.GetCue(CueName);
            }
            // Only a prepared cue is started. A call made while the cue is already playing does
            // nothing.
            if (Cue[CuePaths.IndexOf(CueName)].IsPrepared == true)
                Cue[CuePaths.IndexOf(CueName)].Play();
        }
        /// <summary>
        /// The most stable code and doesnt need
        /// intialization before playing.
        /// </summary>
        /// <param name="CueName">The name of the Cue</param>
        public void Play(string CueName)
        {
            // This cue is not stored, so PauseCue, StopCue and the queries never reach it.
            SoundBK.PlayCue(CueName);
        }

        /// <summary>
        /// Pauses the specific Cue.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public void PauseCue(string CueName)
        {
            // The cue must have been started with PlayCue first. An unknown name gives IndexOf -1,
            // and the indexer throws.
            Cue[CuePaths.IndexOf(CueName)].Pause();
        }

        /// <summary>
        /// Resume the paused Cue.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public void ResumCue(string CueName)
        {
            Cue[CuePaths.IndexOf(CueName)].Resume();
        }

        /// <summary>
        /// To know Whether the Cue is Paused or not.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public bool CuePaused(string CueName)
        {
            // The Contains check comes first, so an unknown name returns false instead of
            // throwing.
            return CuePaths.Contains(CueName) && Cue[CuePaths.IndexOf(CueName)].IsPaused;
        }

        /// <summary>
        /// To know Whether the Cue is playing or not.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public bool CuePlaying(string CueName)
        {
            return CuePaths.Contains(CueName) && Cue[CuePaths.IndexOf(CueName)].IsPlaying;
        }

        /// <summary>
        /// To stop the Specified Cue.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public void StopCue(string CueName)
        {
            Cue[CuePaths.IndexOf(CueName)].Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Whether the Cue was initialized or not.
        /// </summary>
        /// <param name="CueName">The name of the Cue.</param>
        public bool Present(string CueName)
        {
            return CuePaths.Contains(CueName);
        }

        /// <summary>
        /// Sets the volume of the specified Cetgory.
        /// </summary>
        /// <param name="CategoryName">The name of the category</param>
        /// <param name="volume">The value of the volume.</param>
        public void SetCategoryVolume(string CategoryName, float volume)
        {
            AudioEng.GetCategory(CategoryName).SetVolume(volume);
        }

        /// <summary>
        /// Gets the specified category.
        /// </summary>
        /// <param name="CategoryName">The name of the category.</param>
        /// <returns>The category with the specified Cue</returns>
        public AudioCategory GetCategory(string CategoryName)
        {
            return AudioEng.GetCategory(CategoryName);
        }

        /// <summary>
        /// Update the sound engine.
        /// </summary>
        public void Update()
        {
            // BaseGame.Update calls this every frame.
            AudioEng.Update();
        }
    }
}
