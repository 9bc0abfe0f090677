/*
 * Trip locality stored as a byte: local, regional or international.
 */
namespace ValdaDor.Mobile.Services.Models.Enums
{
    public enum Locality : byte
    {
	Local = 0,
	Regional = 1,
	International = 2
    }
}
