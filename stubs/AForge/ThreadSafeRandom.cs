// Stand-in for AForge.NET's core library (AForge): a random number generator shared between threads.
namespace AForge
{
	/// <summary> random numbers whose calls may come from several threads at once </summary>
	public class ThreadSafeRandom
	{
		private readonly System.Random m_rand = new System.Random();
		private readonly object m_lock = new object();

		/// <summary> a number in 0..maxValue-1 </summary>
		public int Next(int maxValue)
		{
			lock (m_lock)
			{
				return m_rand.Next(maxValue);
			}
		}

		/// <summary> a number in [0,1) </summary>
		public double NextDouble()
		{
			lock (m_lock)
			{
				return m_rand.NextDouble();
			}
		}
	}
}
