/*
 * Pairs a field name with a record type so that the pair can serve as a value key, with two maps
 * equal only when both parts match.
 */
namespace ElviVel.ActPlugin
{
    public class GridFieldMap
    {
        public string FieldName { get; set; }
        public ALLAVEL.CRecordType RecordType { get; set; }

        public override bool Equals(object obj)
        {
            try
            {
                // A null argument or an object of another type becomes null here and falls through
                // to false.
                GridFieldMap rhs = obj as GridFieldMap;

                if (rhs != null)
                {
                    if (this.FieldName != rhs.FieldName)
                        return false;

                    if (this.RecordType != rhs.RecordType)
                        return false;

                    return true;
                }

            }
            catch { return false; }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes only FieldName, which agrees with Equals because equal maps share the same
            // name; a null name hashes to 0.
            return this.FieldName != null ? this.FieldName.GetHashCode() : 0;
        }

        public override string ToString()
        {
            return FieldName + " in " + RecordType.ToString();
        }
    }
}
