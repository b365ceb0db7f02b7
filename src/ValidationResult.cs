/*
 * One validation message with a numeric error code, the member it concerns, the text and a
 * free-text level.
 */
namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ValidationResult
    {
        public int ErrorCode { get; set; }

        public string MemberName { get; set; }

        public string Message { get; set; }

        public string ValidationLevel { get; set; }
    }
}
