/*
 * Result of a support request: OK, failed transfer, or unusable reply.
 */
namespace SupportService
{
    public enum ReturnCode
    {
        OK,
        NetworkError,
        InvalidData,
    }
}
