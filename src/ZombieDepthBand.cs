using System.Collections.Generic;

/// <summary>
/// The depth lane of one zombie type. ZombieManager sets its span (minDepthLeft to maxDepthRight);
/// the span is split into a lower sub-band for left-facing and an upper one for right-facing
/// zombies, in proportion to how many face each way. Depths are handed out in steps of
/// depthIncrement (the type's z size) inside each sub-band.
/// </summary>
public class ZombieDepthBand {
	public string zombieTypeName;
	public int depthPriority;
	public int depthIncrement;

	public int minDepthLeft;
	public int maxDepthLeft;
	public int minDepthRight;
	public int maxDepthRight;

	public int numZombies;
	public int numLeftZombies;
	public int numRightZombies;

	public int maxOffsetLeft;
	public int maxOffsetRight;

	public List<int> zombieObjectIDs = new List<int>();
	public List<int> workingOffsetsLeft = new List<int>();
	public List<int> workingOffsetsRight = new List<int>();

	public ZombieDepthBand(string zombieTypeName, int minDepth, int maxDepth, int zSize, int depthPriority) {
		this.zombieTypeName = zombieTypeName;
		minDepthLeft = minDepth;
		maxDepthRight = maxDepth;
		depthIncrement = zSize;
		this.depthPriority = depthPriority;
		CalculateSubBands();
	}

	/// <summary>
	/// With no zombies the span is halved. For example, a span of 0 to 450 with 1 left and 2 right
	/// gives 0 to 150 for left and 151 to 450 for right.
	/// </summary>
	public void CalculateSubBands() {
		float leftFraction = numZombies > 0 ? (float)numLeftZombies / numZombies : 0.5f;
		maxDepthLeft = minDepthLeft + (int)((maxDepthRight - minDepthLeft) * leftFraction);
		minDepthRight = maxDepthLeft + 1;
	}

	/// <summary>
	/// Orders bands by ascending depthPriority, so the lowest priority gets the first span.
	/// </summary>
	public class ZombieDepthBandSorter : IComparer<ZombieDepthBand> {
		public int Compare(ZombieDepthBand x, ZombieDepthBand y) {
			return x.depthPriority.CompareTo(y.depthPriority);
		}
	}
}
