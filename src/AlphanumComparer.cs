/*
 * Orders strings naturally. Each string is split into alternating runs of digits and non-digits,
 * the runs are compared pair by pair, and the first unequal pair decides, so "file2" sorts before
 * "file10". Arguments that are not strings compare as equal.
 */
using System.Collections;
using System;

public class AlphanumComparer : IComparer
{

    public int Compare(object x, object y)
    {
        if (!(x is string))
            return 0;
        if (!(y is string))
            return 0;
        string s1 = (string)x;
        string s2 = (string)y;
        int len1 = s1.Length;
        int len2 = s2.Length;
        int marker1 = 0;
        int marker2 = 0;

        // Each pass takes the next run from both strings, and the loop ends as soon as either
        // string is used up.
        while (marker1 < len1 && marker2 < len2)
        {
            char ch1 = s1[marker1];
            char ch2 = s2[marker2];

            // The buffers are as long as the whole string, so a run is followed by '\0' padding,
            // which the numeric branch trims before comparing.
            char[] space1 = new char[len1];
            int loc1 = 0;
            char[] space2 = new char[len2];
            int loc2 = 0;
            // Characters are taken while their digit or non-digit kind matches the run's first
            // character, which leaves ch1 on the first character of the next run.
            do
            {
                space1[loc1++] = ch1;
                marker1++;

                if (marker1 < len1)
                    ch1 = s1[marker1];
                else
                    break;

            } while (char.IsDigit(ch1) == char.IsDigit(space1[0]));

            do
            {
                space2[loc2++] = ch2;
                marker2++;

                if (marker2 < len2)
                    ch2 = s2[marker2];
                else
                    break;

            } while (char.IsDigit(ch2) == char.IsDigit(space2[0]));


            string str1 = new string(space1);
            string str2 = new string(space2);

            int result;

            // Two digit chunks compare by value, so "2" sorts before "10"; without the padding and
            // leading zeros the longer run is the larger, so runs of any length compare.
            if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
            {
                string value =  str1.TrimEnd('\0').TrimStart('0');
                string value2 = str2.TrimEnd('\0').TrimStart('0');
                result = value.Length != value2.Length ? value.Length.CompareTo(value2.Length) : string.CompareOrdinal(value, value2);
            }
            else
                result = str1.CompareTo(str2);

            if (result != 0)
                return result;

        }
        // No run differed, so the length difference decides, and it is negative when s1 is
        // shorter.
        return len1 - len2;
    }
}
