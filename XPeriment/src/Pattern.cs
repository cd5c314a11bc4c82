using System;

namespace XPeriment
{
	/// <summary>
	/// This class is used to represent  letter patterns for factorial designs such as ABCD.
	/// The constructor recognizes the format (*), to produce the empty pattern.  This convention
	/// is used in the Yates algorithm to express main effects and derive interactions.  The method
	/// add(String) or add(Pattern) can be used to add two patterns to produce the bitwise exclusive or.
	/// </summary>
	public class Pattern 
	{
		/// <summary>
		/// Letters map to slots 0..25 (A..Z). Any character outside that range is dropped, so "(1)"
		/// or "(*)" produces the empty pattern.
		/// </summary>
		private static int max = 26;
		bool[] bitmap;
		string pattern;
		string original;
		// true if tthe pattern contains any of the validoperators
		private bool hasOp;

		// contains valid mathematical operators for splitting and merging effects
		char[] validOperators = new char[] {'-','+'};

		// create a Pattern from a list of letters
		public Pattern(string p) 
		{
			// The unnormalized text is kept because operator splitting must see the '-' and '+'
			// characters, which the bitmap discards.
			this.original = p;
			this.pattern = p.ToUpper();
			this.bitmap = calculateBitmap(pattern);
			// This rebuilds the pattern from the bitmap in alphabetical order with duplicates
			// merged. For example, "cba" becomes "ABC" and "AAB" becomes "AB".
			calculatePattern();

			// The check runs on the original text because '-' and '+' never survive into the
			// normalized pattern.
			hasOp = p.IndexOfAny(validOperators) >= 0;
		}
		/// <summary>
		/// return true if this pattern contains valid operators such as an minus sign
		/// </summary>
		/// <returns>return true if this pattern contains valid operators such as an minus sign </returns>
		public bool hasOperators() 
		{
			return hasOp;
		}
		/// <summary>
		/// split the pattern using the pattern valid operators
		/// </summary>
		/// <returns>return the pattern split by the active operators</returns>
		public string[] splitByOperators() 
		{
			// Splitting happens on the original text, so the pieces keep their original case and
			// letter order.
			string[] res =  original.Split(validOperators);
			return res;
		}

		/// <summary>
		/// return an array of valid operators in the pattern
		/// </summary>
		/// <returns>return an array of valid operators in the pattern</returns>
		public char[] operators() 
		{
			// The result stays null, not an empty array, when the pattern holds no operator, so
			// callers must check hasOperators() first.
			char[] ops = null;
			
			if (hasOperators()) 
			{
				System.Collections.ArrayList opsArray = new System.Collections.ArrayList();
				for (int i=0;i<original.Length;i++) {
					bool found = false;
					for (int j=0;j<validOperators.Length;j++) {
						if (original[i] == validOperators[j]) {
							found=true;
						}
					}
					if (found) 
					{
						// Operators are collected in the order they appear, so the result lines up
						// with the gaps between the pieces from splitByOperators().
						opsArray.Add(original[i]);
					}
				}
				
				ops = new char[opsArray.Count];
				for (int i=0;i<opsArray.Count;i++) {
					ops[i] = (char)opsArray[i];
				}
				
			}
			return ops;
		}

		/// <summary>
		/// return the bitmap representation for the pattern
		/// </summary>
		/// <returns>return the bitmap representation for the pattern</returns>
		public bool[] getBitmap() 
		{
			return this.bitmap;
		}

		/// <summary>
		/// create a bitmap from a pattern such as ABCD
		/// </summary>
		/// <param name="p">string pattern represenation such as ABCD</param>
		/// <returns>bitmap bitmap representation of the letter pattern</returns>
		public bool[] calculateBitmap(string p) 
		{
			// This always holds 26 slots whatever the input length. A letter given twice just sets
			// the same slot again.
			bool[] result = new bool[max];
			for (int i=0;i<this.pattern.Length;i++) 
			{
				char c = p.ToUpper()[i]; // character at position i
				// Subtracting 65 maps 'A' to 0 and 'Z' to 25. Digits, brackets and operators fall
				// outside 0..25 and are skipped by the range check.
				int index = ((int)c)-65; // or-ed letter index
				if (index >= 0 && index < result.Length) 
				{
					result[index] = true;
				}
			} 
			return result;
		}

		/// <summary>
		/// builds the string represntation of the pattern from the bitmap
		/// </summary>
		private void calculatePattern()
		{
			// The string is rebuilt from scratch so it always reflects the current bitmap in A..Z
			// order.
			pattern = "";
			for (int i=0;i<max;i++) 
			{
				if (bitmap[i]) 
				{
					char ibase = (char)((int)'A'+i);
					pattern += ibase;
				}
			}
		}

		/// <summary>
		/// add a pattern to this pattern
		/// </summary>
		/// <param name="p">string representation of the pattern param, for example ABCD</param>
		public void add(string p) 
		{
			Pattern pInstance = new Pattern(p);
			bool[] pmap = pInstance.getBitmap();

			for (int i=0;i<max;i++) 
			{
				// This is an exclusive or per letter: a letter present in both patterns cancels.
				// For example, AB added to BC gives AC, and AB added to AB gives the empty
				// pattern.
				bitmap[i] = (bitmap[i])? ((pmap[i]) ? false : true) : pmap[i];
			}
			calculatePattern();
		}

		/// <summary>
		/// add two patterns
		/// </summary>
		/// <param name="p">pattern instance to be added.</param>
		public void add(Pattern p) {
			String pstr = p.getPattern();
			add(pstr);
		}
			
		/// <summary>
		/// returns the string representation of the pattern
		/// </summary>
		/// <returns>return the string representation of the pattern</returns>
		public String getPattern() {
			return pattern;
		}

		/// <summary>
		/// The operator perfoms the logical exclusive OR add operation.
		/// </summary>
		/// <param name="p1">pattern one</param>
		/// <param name="p2">pattern two</param>
		/// <returns>return  bitwize exclusive or p1^p2</returns>
		public static Pattern operator + (Pattern p1, Pattern p2) 
		{
			// The left operand is copied first, so + leaves both operands unchanged, unlike add().
			Pattern p = new Pattern(p1.getPattern());
			p.add(p2.getPattern());
			return p;
		}

		/// <summary>
		/// The operator perfoms the logical exclusive OR add operation with a string pattern.
		/// </summary>
		/// <param name="p1">pattern one</param>
		/// <param name="str">string representation of pattern two</param>
		/// <returns>return  bitwize exclusive or p1^str</returns>
		public static Pattern operator + (Pattern p1, string str) 
		{
			Pattern p = new Pattern(p1.getPattern());
			p.add(str);
			return p;
		}

		/// <summary>
		/// ckeck to see if this pattern has a particular letter such as A
		/// </summary>
		/// <param name="c">the pattern letter</param>
		/// <returns></returns>
		private bool has(char c) 
		{
			int index = ((int)c)-65;
			// The range check makes any non-letter character count as not present instead of
			// failing on the array.
			return (index >= 0 && index < max && this.bitmap[index]);
		}

		/// <summary>
		/// check to see if this pattern contains another pattern
		/// </summary>
		/// <param name="p">the pattern in question</param>
		/// <returns>return true if the pattern is contained in this pattern</returns>
		public bool contains(Pattern p) 
		{
			return contains(p.getPattern());
		}

		/// <summary>
		/// check to see if this pattern contains another pattern
		/// </summary>
		/// <param name="s">string representation of pattern</param>
		/// <returns>return true if the pattern is contained in this pattern</returns>
		public bool contains(string s) 
 		{
			bool result = false;

			// check if they are the same pattern
			if (s.ToUpper() == this.pattern.ToUpper()) 
			{
				result = true;
			}
			// if not the same string, then check for substring
			else if (s.Length < this.pattern.Length) 
			{
				result = true;
				for (int i=0;i<s.Length;i++) 
				{
					// s is upper-cased here, so a lower-case letter matches its upper-case
					// counterpart.
					result = result && has(s.ToUpper()[i]);
				} // end for
			} // end if

			return result;
		}

		/// <summary>
		/// check to see if this pattern contains one of the letters in the current pattern
		/// </summary>
		/// <param name="s">string representation of pattern</param>
		/// <returns>return true if the pattern is contained in this pattern</returns>
		public bool containsOneOf(string s) 
		{
			bool result = false;

			// The loop stops at the first letter that is found.
			for (int i=0; i<s.Length && !result; i++) 
			{
				result = (result) ? true : this.contains(s[i].ToString());
			}

			return result;
		}

		/// <summary>
		/// get next letter in the sequence: in->jn
		/// </summary>
		/// <param name="s">the string repesenation of the pattern</param>
		/// <returns>return the next letter in the sequence</returns>
		public static String next(String s) 
		{
			return next(s, 1);
		}

		/// <summary>
		/// get the sequence value of the string using the distance provided
		/// </summary>
		/// <param name="s">the string repesenation of the pattern</param>
		/// <param name="distance">the number of sequential characters to get ahead</param>
		/// <returns>return the next letter in the sequence, using the distance supplied</returns>
		public static String next(String s, int distance) 
		{
			// Only single-character input is advanced. Longer strings come back unchanged.
			String result = s; // <-- default condition, no change
			
			if (s.Length == 1) 
			{
				result = next(s[0], distance);
			}
			
			return result;
		}

		/// <summary>
		/// return the character that is 'distance' letters ahead
		/// </summary>
		/// <param name="c">the character</param>
		/// <param name="distance">the distance ahead that is return value shold be </param>
		/// <returns>return the character that is 'distance' letters ahead</returns>
		public static String next(char c, int distance) 
		{
			int cval = (int)c;
			// This is plain character arithmetic with no wrap-around: next('Z') gives "[", and a
			// negative distance moves backwards.
			cval += distance;
			return (((char)cval)).ToString();
		}

		/// <summary>
		/// get next letter in the sequence: in->jn
		/// </summary>
		/// <param name="c">the character </param>
		/// <returns>return next next letter in the sequence: in->jn</returns>
		public static String next(char c) 
		{
			return next(c, 1);
		}

		/// <summary>
		/// returns the character length of the 
		/// pattern
		/// </summary>
		/// <returns>return the length of the pattern</returns>
		public int size() 
		{
			return this.pattern.Length;
		}

		/// <summary>
		/// overriden to return the string represenation of the pattern
		/// </summary>
		/// <returns>the pattern represented as a simple string</returns>
		public override string ToString() 
		{
			return this.pattern;
		}

		/// <summary>
		/// Returns a string representation of the pattern corresponding to the index, 
		/// for example 0 -> "",1 -> ""A"",2 -> B, 3->AB" etc. <b>Warning: this does not
		/// preserve the pattern ordering given by N=2^k, where k is the number of letters.</b>
		/// This is easier to implement than the ordering scheme but it is not adequate for 
		/// certain situations, such as running the yates algoritm where a teh last row has 
		/// all the letters in order, upper and lower case.  It may be easier to create a 
		/// truthtable, in particular pml, to create this type of ordering.
		/// </summary>
		/// <param name="index">the index of the pattern</param>
		/// <param name="padSize">the pattern string</param>
		/// <returns></returns>
		public static String code(int index, int padSize)
		{
			// 0 -> "(1)"
			System.String temp = "";
			// Index 0 is written as "(1)", the conventional label for the run with every factor at
			// its low level.
			if (index == 0) 
			{
				temp = "(1)";
			} 
			else 
			{
				int[] numericBase = Toolkit.toNumericBase(index, 2, padSize);
				for (int i=0;i<numericBase.Length;i++) {
					// The digit array is walked from its last element, so the last digit maps to
					// A, the one before it to B, and so on. For example, with index 3 and padSize
					// 2 the result is "AB".
					int val = numericBase[numericBase.Length-i-1];
					if (val == 1) 
					{
						temp += Pattern.next('A', i);
					}
				}
			}
			return temp;		
		}

	} // end Pattern class 
} // end namespace
