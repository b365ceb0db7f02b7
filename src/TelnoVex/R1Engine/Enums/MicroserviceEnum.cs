namespace TelnoVex.R1Engine.Enums
{
    /// <summary>
    /// The R1Engine microservices a server can have installed.
    /// </summary>
    public enum MicroserviceEnum
    {
        CRM,
        Reward
    }
}
