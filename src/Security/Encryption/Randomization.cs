using System;
using System.Collections;
using Talrilia.IxriTix.Exceptions;

namespace Talrilia.IxriTix.Security.Encryption
{
	/// <summary>
	/// Provides Random Number Generation
	/// </summary>
	public class Randomization
	{
		protected System.Random _random;
		protected System.Collections.ArrayList _hitList = new System.Collections.ArrayList(100);
		protected int _minValue = Int32.MinValue;
		protected int _maxValue =Int32.MaxValue;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Randomization()
		{
			_random = new Random();
		}

		/// <summary>
		/// Seeded integer constructor
		/// </summary>
		/// <param name="Seed">hashing integer value</param>
		public Randomization(int Seed )
		{
			_random = new Random(Seed);
		}

		/// <summary>
		/// Initialize the random number generator bounds
		/// </summary>
		/// <param name="minValue">32 bit-integer value for minimum random number generated</param>
		/// <param name="maxValue">32 bit-integer value for maximum number generated</param>
		public void Initialize(int minValue, int maxValue)
		{
			_hitList.Clear();
			_minValue = minValue;
			_maxValue = maxValue;
		}

		/// <summary>
		/// Generate the next random number, searches the hit list for unique operator
		/// </summary>
		/// <param name="uniqueValue">boolean true or false depending on whether uniquity is a requirement</param>
		/// <returns>generated random number</returns>
		public int Next(bool uniqueValue)
		{
			// The upper bound is exclusive, so values lie in [min, max). After Initialize(0,10)
			// the values run 0 to 9.
			int newValue = _random.Next(_minValue,_maxValue);
			if(uniqueValue == true && IsHitValue(newValue))
			{
				// Throws once all max - min values have been handed out. Before that it retries by
				// recursion, which gets deeper as the range fills.
				if(_hitList.Count == (_maxValue - _minValue))
					throw new SolnovanException("No more unique numbers available for specified bounds", System.Environment.StackTrace);
				else
					return Next(uniqueValue);
			}
			// Only unique requests are recorded, so a non-unique call can return a value that a
			// later unique call repeats.
			if(uniqueValue==true) _hitList.Add(newValue);
			return newValue;
		}

		/// <summary>
		/// Determines if a generated 32-bit integer is a duplicate of a previously generated generated value  
		/// </summary>
		/// <param name="value">generated value to check</param>
		/// <returns>true if the value was generated before</returns>
		protected bool IsHitValue(int value)
		{
			foreach(int hitVal in _hitList)
				if (hitVal == value) return true;
			return false;
		}
	}
}
