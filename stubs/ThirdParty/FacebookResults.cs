// Stand-in for the Facebook SDK for Unity's result interfaces (Facebook.Unity.IResult, IPayResult).
namespace Facebook.Unity
{
	public interface IResult { }

	public interface IPayResult : IResult { }
}
