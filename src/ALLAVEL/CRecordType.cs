/*
 * Declares four record kinds, in the order contact, company, group and opportunity, which gives
 * them the values 0 to 3.
 */
namespace ALLAVEL
{
    public enum CRecordType
    {
        Contact,
        Company,
        Group,
        Opportunity
    }
}
