/*
 * Three plain classes of public fields with no methods, used as simple data records.
 */
using UnityEngine;

namespace mClass
{
	public class SingleString
	{
		public string ment;
	}

	public class DateResult
	{
		public int bIdx;
		public string ment;
		public string message;
		public string title;

		public int likePoint;
	}
	
	public class DateSelect
	{
		public int bIdx;
		public string ment;
		public string text;
	}
}
