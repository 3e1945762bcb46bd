using System;

//-----------------------------------------------------------------------------
// Lightweight random number generator.
// Written specifically for FXG, but can be used separately.
// Implements a simple 64-bit linear congruent generator.
//-----------------------------------------------------------------------------

public class RNG
{
	/// <summary>
	/// Keeping x below 2^63 means x &gt;&gt; 32 is below 2^31, so value always fits a non-negative
	/// int.
	/// </summary>
	const ulong m = 9223372036854775808L;    // modulus = 2^63 
	const ulong a = 6364136223846793005L;    // multipler
	const ulong c = 1L;                      // increment

	ulong    x;        // the current value
	int		 s;

	//=====================================================
	// Construction
	
	public RNG()
	{
		this.seed = 0;
		// Advances once past the raw seed, so the first value read is not taken straight from it.
		this.x = (a * this.x + c) % m;
	}

	public RNG(int seedvalue)
	{
		this.seed = seedvalue;
		this.x = (a * this.x + c) % m;
	}

    //=====================================================
    // Public Methods
    
	public int seed
	{
		get		{ return this.s; }
		set		{ this.s = value;
				  this.x = (ulong)this.s; }
	}
	

	public int value
	{
		get		{
					this.x = (a * this.x + c) % m;
					return (int)(this.x >> 32); } 
	}
	
	public float fvalue
	{
		// The top 24 bits of value, which a float holds exactly, so fvalue lies in [0, 1).
		get		{ return (this.value >> 7) / 16777216f; } // 2^24
	}

	public int Range(int min, int max)
	{
		// max must be at least min. For example, Range(1, 6) returns 1 to 6.
		return (this.value % (max - min + 1)) + min;
	}
	
	public float Range(float min, float max)
	{
		return this.fvalue * (max - min) + min;
	}
}
