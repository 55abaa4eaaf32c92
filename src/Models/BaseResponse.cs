/*
 * Response shapes returned by the program. BaseResponse carries a success flag, a message and an
 * error list, and the derived types add a payload, plus file details for documents.
 */
using System.Collections.Generic;

namespace ePen.Models
{
    public class BaseResponse
    {
        public bool Succeed { get; set; }
        public string Message { get; set; }
        public List<string> Errors { get; set; }
    }

    public class DocumentResponse : BaseResponse
    {
        public string FileName { get; set; }
        public System.DateTime FileCreatedOn { get; set; }
        public object Data { get; set; }
    }

    public class APIResponse : BaseResponse
    {
        public object Data { get; set; }
    }

    /// <summary>
    /// Not derived from BaseResponse. Holds a user's identity details, verification flag, JWToken
    /// and an array of valuator types, so one user can carry several.
    /// </summary>
    public class APIResponseToken
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string UserCode { get; set; }
        public ValuatorTypes[] ValuatorType { get; set; }
        public bool IsVerified { get; set; }
        public string JWToken { get; set; }
    }
}
