/*
 * Holds a list of intersection hits, kept by reference as passed.
 */
using System.Collections.Generic;

public class SegmentChain {
	public SegmentChain(IList<IntersectionHit> segments) {
		Segments = segments;
	}
	public IList<IntersectionHit> Segments { get; }
}
