namespace MibeRex.Mapper;

/// <summary>
/// Generic mapper interface for converting between models.
/// Enables SDK integrations with automapper without coupling SDK to specific models.
/// </summary>
public interface IDataMapper
{
    /// <summary>
    /// Registers a mapping configuration between two types.
    /// </summary>
    void Register<TSource, TDestination>();

    /// <summary>
    /// Maps source instance to destination type.
    /// </summary>
    TDestination Map<TSource, TDestination>(TSource source);
}
