namespace Bellero.DomainLayer.Services.Converter
{
    /// <summary>
    /// The names under which the converter service publishes its validation functions (the keys of
    /// <see cref="ConverterServiceValidator"/>).
    /// </summary>
    internal enum ValidationKeys
    {
        ConverterCount
    }

    /// <summary>
    /// The keys of the state a service validation function reads.
    /// </summary>
    internal enum StateInfoKey
    {
        Service
    }
}
