namespace Taps.Services {
	/// <summary>
	/// Deterministic generator, so a level group's seed always makes the same level. curr is the
	/// state after the last draw, which LevelManager keeps as the seed of the next level.
	/// </summary>
	public class RandomGenerator
	{
		private const int Modulus = 2147483647;

		public int curr;

		public RandomGenerator(int seed)
		{
			// The state must stay between 1 and Modulus - 1, or every draw gives the same value.
			curr = seed % Modulus;
			if(curr <= 0)
			{
				curr += Modulus - 1;
			}
		}

		// A number from 0 to max - 1
		public int Next(int max)
		{
			curr = (int)((long)curr * 16807 % Modulus);
			return curr % max;
		}
	}
}
