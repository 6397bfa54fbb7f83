namespace MarkdigToXaml.Ioc.Interface
{
    public interface IFlowDocumentStyleFactory
    {
        /// <summary>
        /// Makes a style from the resource dictionary at the given (pack) uri.
        /// </summary>
        IFlowDocumentStyle Create(string uri);
    }
}
