using System;

namespace CalraVia.Core.Utils
{
    /// <summary>
    /// Compares "v.r.b" version texts.
    /// </summary>
    public static class VersionsHelper
    {
        public enum CheckResult
        {
            CheckPassed,
            CheckFailed
        }

        /// <summary>How many parts of the version take part: v; v.r; v.r.b.</summary>
        public enum PrecisionRequired
        {
            Major,
            Minor,
            All
        }

        /// <summary>
        /// Passes when version is not newer than referenceVersion in the parts the precision
        /// names (missing parts count as 0), e.g. a project made by "3.7.120" opens in "3.7.121"
        /// but not in "3.7.119". A text that is not a version fails.
        /// </summary>
        public static CheckResult CompareVersions(string version, string referenceVersion, PrecisionRequired precision)
        {
            int[] left = Parse(version);
            int[] right = Parse(referenceVersion);
            if (left == null || right == null)
            {
                return CheckResult.CheckFailed;
            }
            for (int i = 0; i <= (int)precision; i++)
            {
                if (left[i] != right[i])
                {
                    return left[i] < right[i] ? CheckResult.CheckPassed : CheckResult.CheckFailed;
                }
            }
            return CheckResult.CheckPassed;
        }

        private static int[] Parse(string version)
        {
            if (version == null)
            {
                return null;
            }
            string[] parts = version.Trim().Split('.');
            int[] numbers = new int[3];
            if (parts.Length > 3)
            {
                return null;
            }
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], out numbers[i]) || numbers[i] < 0)
                {
                    return null;
                }
            }
            return numbers;
        }
    }
}
