/*
 * Computes a 32-bit FNV-1a hash over the string's UTF-16 chars, returning 0 for null.
 */
#region Using directives


#endregion

internal static class Hash
{
	internal static uint ComputeStringHash(string s)
	{
		uint hashCode = 0;
		if(s != null)
		{
			hashCode = 2166136261;
			for(int j = 0; j < s.Length; j++)
			{
				hashCode = (s[j] ^ hashCode)*16777619;
			}
		}
		return hashCode;
	}
}
