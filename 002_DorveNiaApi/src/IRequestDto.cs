/*
 * Request types implement this so that Clone returns a value of T.
 */
namespace DorveNia.Api;
public interface IRequestDto<T>
{
    T Clone();
}
