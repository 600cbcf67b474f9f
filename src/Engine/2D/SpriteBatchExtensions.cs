/*
 * Shortcuts for SpriteBatch.Begin that turn off the depth-stencil state, use no effect, take the
 * game's shared rasterizer state and apply the given transform matrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DradeVia
{
    public static class SpriteBatchExtensions
    {
        public static void Begin (this SpriteBatch @this, Matrix matrix)
		{
			// Uses immediate sorting, alpha blending and point sampling, which keeps scaled pixels
			// sharp; the overload below samples linearly instead.
			@this.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.None, FlappyFish.GameActivity.rasterizerState, null, matrix);
		}

		public static void Begin (this SpriteBatch @this, SpriteSortMode sortmode, BlendState blend, Matrix matrix)
		{
			@this.Begin(sortmode, blend, SamplerState.LinearClamp, DepthStencilState.None, FlappyFish.GameActivity.rasterizerState, null, matrix);
		}
		
    }
}
