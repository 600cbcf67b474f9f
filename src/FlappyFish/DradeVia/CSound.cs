/*
 * Wraps one sound effect loaded from the content pipeline when the object is built; play fires it
 * unless the game's noSound flag is set.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using FlappyFish;

namespace DradeVia
{
    public class CSound
    {
        private SoundEffect sound;
        private GameActivity mainGame;
        public CSound(GameActivity mainGame, String file)
        {
            sound = mainGame.Content.Load<SoundEffect>(file);
            this.mainGame = mainGame;
        }

        public void play()
        {
            if (mainGame.noSound == false)
            {
                sound.Play();
            }
        }
    }
}
