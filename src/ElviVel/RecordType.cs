/*
 * Has the same four members as ALLAVEL.CRecordType, yet is a separate internal type, so the two
 * only convert through a cast.
 */
namespace ElviVel
{
    internal enum RecordType
    {
        Contact,
        Company,
        Group,
        Opportunity
    }
}
