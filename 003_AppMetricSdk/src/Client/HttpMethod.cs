namespace AppMetricSdk.Client
{
    /// <summary>
    /// Http methods supported by swagger
    /// </summary>
    public enum HttpMethod { Get, Post, Put, Delete, Head, Options, Patch }
}
