/*
 * Loads sound effects from title storage by file path and keeps one SoundEffectInstance per path,
 * in two index-aligned lists. After LoadSound, each control method finds the instance by the
 * path's index and forwards the call. A path that was never loaded gives index -1, and the indexer
 * throws.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace DrateDex
{
    public class Asound
    {
        List<SoundEffectInstance> soundInstances = new List<SoundEffectInstance>();
        List<string> paths = new List<string>();

        public void LoadSound(string soundName, bool loop)
        {
            // A repeated path is ignored, including its loop flag, which Loop can change later.
            if (paths.Contains(soundName)) return;
            using Stream str = TitleContainer.OpenStream(soundName);
            // The file is read through TitleContainer, not the content pipeline; the using
            // declaration above closes the stream when the method returns, after FromStream has
            // read it.
            SoundEffect se = SoundEffect.FromStream(str);
            soundInstances.Add(se.CreateInstance());
            paths.Add(soundName);
            // The new instance is the last element, so this sets the loop flag on it.
            soundInstances[paths.IndexOf(soundName)].IsLooped = loop;
        }
        public void Loop(string soundName)
        {
            soundInstances[paths.IndexOf(soundName)].IsLooped = true;
        }
        public void PlaySound(string soundName)
        {
            soundInstances[paths.IndexOf(soundName)].Play();
        }
        public void SetVolume(string soundName,float volume)
        {
            soundInstances[paths.IndexOf(soundName)].Volume = volume;
        }
        public void SetPitch(string soundName, float pitch)
        {
            soundInstances[paths.IndexOf(soundName)].Pitch = pitch;
        }
        public void Pause(string soundName)
        {
            soundInstances[paths.IndexOf(soundName)].Pause();
        }
        public void Stop(string soundName)
        {
            soundInstances[paths.IndexOf(soundName)].Stop();
        }
        public bool Paused(string soundName)
        {
            return soundInstances[paths.IndexOf(soundName)].State == SoundState.Paused;
        }
        public SoundState GetState(string soundName)
        {
            return soundInstances[paths.IndexOf(soundName)].State;
        }
        public bool Present(string soundName)
        {
            return paths.Contains(soundName);
        }
        public void Resume(string soundName)
        {
            soundInstances[paths.IndexOf(soundName)].Resume();
        }
    }
}
