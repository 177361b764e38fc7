/*
 * Adds no members; it carries only what BaseResponse defines.
 */
namespace Elvator.Business.Domain.Response
{
    public class PostAnswerResponse : BaseResponse
    {
        public PostAnswerResponse()
        {
        }
    }
}
