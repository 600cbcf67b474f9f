/*
 * Plays a sprite animation by picking one texture from an array on each request. Without a
 * keyframe table it runs at a fixed rate: update adds elapsed time to currentFrameTime, and
 * getTexture divides that by frameTime. With a table, each row names a texture index and how long
 * to show it, and update counts that time down. An init overload or the copy constructor must run
 * before update or getTexture. play, stop, pause and reset change the position and loop state that
 * update reads.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using FlappyFish;

namespace DradeVia
{
    public class CAnimObject
    {
        private Texture2D[] texture;
        /// <summary>
        /// Number of textures held; in keyframe mode it is the highest index in the table plus one.
        /// </summary>
        private int count;
        private double frameTime;
        private float animTime;
        private float currentFrameTime;
        /// <summary>
        /// -1 repeats forever; otherwise it is the number of plays in frame mode, and 0 makes
        /// update do nothing there.
        /// </summary>
        private int loop;
        public int currentloop;
        public bool stopped;

        public bool isBlend;
        public BlendState blend;

        /// <summary>
        /// Each row is {texture index, seconds to show}; null selects fixed-rate frame mode.
        /// </summary>
        private float[][] keyframe;
        private int keyFrameCount;
        private float currentKeyFrameTime;
        private int currentKeyFrame;

        /// <summary>
        /// Cleared at the start of every update, so isEnd is true only for the update that reached
        /// the end.
        /// </summary>
        private bool bIsEnd;

        private GameActivity mainGame;

        /// <summary>
        /// Copies the texture references into a new array but shares the keyframe table with the
        /// source; play position starts over through reset.
        /// </summary>
        public CAnimObject(CAnimObject anim, GameActivity mGame)
        {
            texture = new Texture2D[anim.count];
            for (int i = 0; i < anim.count; i++)
            {
                texture[i] = anim.texture[i];
            }
            count = anim.count;
            frameTime = anim.frameTime;
            animTime = anim.animTime;
            stopped = false;
            loop = anim.loop;
            blend = anim.blend;
            isBlend = anim.isBlend;
            mainGame = mGame;
            keyframe = anim.keyframe;
            keyFrameCount = anim.keyFrameCount;
            reset();
        }

        public CAnimObject(GameActivity mGame)
        {
            mainGame = mGame;
        }

        /// <summary>
        /// count comes from the largest index in the table: rows {0,0.1},{2,0.1},{1,0.2} give count
        /// 3, so tex must hold at least 3 textures.
        /// </summary>
        public void init(float[][] kf, int kfcount, Texture2D[] tex, bool lp)
        {
            count = 0;
            for (int i = 0; i < kfcount; i++)
            {
                if (count < kf[i][0])
                    count = (int)kf[i][0];
            }
            count++;

            texture = new Texture2D[count];
            for (int i = 0; i < count; i++)
            {
                texture[i] = tex[i];
            }
            keyframe = kf;
            keyFrameCount = kfcount;
            if (lp)
            {
                loop = -1;
            }
            else
            {
                loop = 0;
            }
            if (keyframe != null)
            {
                for (int i = 0; i < keyFrameCount; i++)
                {
                    // animTime adds to its current value, so it is the table's total length only
                    // on a fresh object.
                    animTime += keyframe[i][1];
                }
                currentKeyFrameTime = keyframe[0][1];
                currentKeyFrame = 0;
            }
        }


        /// <summary>
        /// With fps 10 and cnt 5, frameTime is 0.1 and animTime 0.5 seconds.
        /// </summary>
        public void init(Texture2D[] tex, int cnt, int fps, int loop, BlendState blend)
        {
            this.blend = blend;
            isBlend = true;
            texture = new Texture2D[cnt];
            for (int i = 0; i < cnt; i++)
            {
                texture[i] = tex[i];
            }
            count = cnt;
            frameTime = 1.0f / fps;
            animTime = (float)(frameTime * count);
            this.loop = loop;
            currentloop = 0;
        }

        /// <summary>
        /// Drops the texture references without disposing the textures, and returns null so a
        /// caller can write anim = anim.dispose().
        /// </summary>
        public CAnimObject dispose()
        {
            if (texture != null)
            {
                for (int i = 0; i < count; i++)
                {
                    if (texture[i] != null)
                    {
                        texture[i] = null;
                    }
                }
                texture = null;
            }
            return null;
        }

        /// <summary>
        /// Reads the "files" asset under path as a newline-separated list of names and loads each
        /// one, minus ".png", as a texture in list order.
        /// </summary>
        public void init(string path, int fps, int loop)
        {

            string[] lines = null;
            path = path.Replace("/", GameActivity.fileSeperator);
            string filelist;
            try { 
                filelist= mainGame.Content.Load<string>(path + GameActivity.fileSeperator + "files");
            }
            catch 
            {
                // If the list cannot be loaded, the animation becomes a single texture named "1".
                Texture2D[] ttexture = new Texture2D[1];
                ttexture[0] = mainGame.Content.Load<Texture2D>(path + GameActivity.fileSeperator + "1");
                init(ttexture, 1, fps, loop);
                return;
            }
            filelist = filelist.Replace("\r", "");
            lines = filelist.Split('\n');
            int filecount = lines.Length;
            Texture2D[] texture = new Texture2D[filecount];
            int index = 0;
            foreach (string nextFile in lines)
            {
                texture[index++] = mainGame.Content.Load<Texture2D>(path + GameActivity.fileSeperator + nextFile.Replace(".png", ""));
            }
            init(texture, filecount, fps, loop);
        }

        public void init(Texture2D[] tex, int cnt, int fps, int loop)
        {
            texture = new Texture2D[cnt];
            for (int i = 0; i < cnt; i++)
            {
                texture[i] = tex[i];
            }
            count = cnt;
            frameTime = (float)(1.0 / fps);
            animTime = (float)(frameTime * count);
            this.loop = loop;
            currentloop = 0;
        }

        /// <summary>
        /// Keyframe timing comes from the table, so the rate cannot be changed in that mode.
        /// </summary>
        public void setFps(int fps)
        {
            if (keyframe != null)
                return;
            frameTime = (float)(1.0 / fps);
            animTime = (float)(frameTime * count);
        }

        /// <summary>
        /// Unlike pause, also rewinds to the first frame; stopped ends true even though reset
        /// clears it.
        /// </summary>
        public void stop()
        {
            reset();
            currentloop = 0;
            stopped = true;
            loop = 0;
        }

        /// <summary>
        /// Keeps the current position but sets loop to 0, so play() alone will not restart frame
        /// mode; play(int) is needed. In keyframe mode update still advances.
        /// </summary>
        public void pause()
        {
            currentloop = 0;
            stopped = true;
            loop = 0;
        }

        public void reset()
        {
            if (keyframe == null)
                currentFrameTime = 0;
            else
            {
                currentKeyFrame = 0;
                currentKeyFrameTime = keyframe[0][1];
            }
            currentloop = 0;
            stopped = false;
        }

        public void play(int loop)
        {
            reset();
            this.loop = loop;
        }

        public void play()
        {
            reset();
        }

        public void update(float time)
        {
            bIsEnd = false;
            if (keyframe == null)
            {
                if (loop > -1)
                {
                    // Once all requested plays are done, time no longer advances.
                    if (currentloop >= loop)
                        return;
                }
                currentFrameTime += time;
                if (currentFrameTime >= animTime)
                {
                    if (loop > -1)
                    {
                        currentloop++;
                        if (currentloop < loop)
                        {
                            // Time left over past animTime is dropped when a play repeats.
                            currentFrameTime = 0;
                        }
                        else
                        {
                            // Pinning the time at animTime makes getTexture clamp to the last
                            // frame, so it stays visible.
                            currentFrameTime = animTime;
                            stopped = true;
                            bIsEnd = true;
                        }
                    }
                    else
                    {
                        currentFrameTime = 0;
                    }
                }
            }
            else
            {
                currentKeyFrameTime -= time;
                if (currentKeyFrameTime <= 0)
                {
                    currentKeyFrame++;
                    if (currentKeyFrame == keyFrameCount)
                    {
                        // Without looping, play holds on the last row and reloads its duration, so
                        // bIsEnd comes back true each time that duration runs out.
                        currentKeyFrame = loop == -1 ? 0 : currentKeyFrame - 1;
                        bIsEnd = true;
                    }
                    currentKeyFrameTime = keyframe[currentKeyFrame][1];
                }
            }
        }

        public Texture2D getTexture()
        {
            if (keyframe != null)
                return texture[(int)keyframe[currentKeyFrame][0]];
            // With frameTime 0.1 and time 0.25 the frame is 2; at the end the time equals
            // animTime, giving count, which is clamped to count-1.
            int frame = (int)(currentFrameTime / frameTime);
            if (frame < 0)
                frame = 0;
            else if (frame > count - 1)
                frame = count - 1;
            return texture[frame];
        }

        public bool isEnd()
        {
            return bIsEnd;
        }

        /// <summary>
        /// Sets the time to the start of that frame with no range check; only frame mode reads it.
        /// </summary>
        public void setFramePos(int index)
        {
            currentFrameTime=(float)(frameTime * index);
        }
    }
}
