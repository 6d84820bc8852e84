/*
 * Attribute with no members; it only marks what it is applied to.
 */
using System;
namespace Core
{
	public class PreserveAttribute:Attribute
	{
		public PreserveAttribute()
		{
		}
	}
}
