namespace ALLAVEL.Models
{
    /// <summary>
    /// Operator names of CustomFilterCriteria.ComparisonOperator, in lower case, because callers
    /// compare them with the lower-cased operator.
    /// </summary>
    public static class ComparisonOperators
    {
        public const string EQUAL_TO = "equal to";
        public const string CONTAINS = "contains";
        public const string ENDS_WITH = "ends with";
        public const string BEGINS_WITH = "begins with";
        public const string GREATER_THAN = "greater than";
        public const string IS_BLANK = "is blank";
        public const string IS_NULL = "is null";
        /// <summary>A funded value of this means records of every funding state.</summary>
        public const string EMPTY = "";
    }
}
