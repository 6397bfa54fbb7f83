using System;
using System.Windows;

namespace MarkdigToXaml.Ioc.Interface
{
    /// <summary>
    /// The look of converted documents, and the links clicked in them.
    /// </summary>
    public interface IFlowDocumentStyle
    {
        event Action<Uri> HyperlinkClicked;
        ResourceDictionary Resources { get; }
        void OnHyperlinkClicked(Uri uri);
    }
}
