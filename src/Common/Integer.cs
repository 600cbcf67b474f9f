namespace FlappyFish
{
	public class Integer
	{
		public static string toString(int value )
		{
			return value.ToString();
		}
	}
}
