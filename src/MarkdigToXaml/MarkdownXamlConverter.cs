using System;
using System.Windows.Documents;
using System.Windows.Input;
using Markdig;
using Markdig.Wpf;
using MarkdigToXaml.Ioc.Interface;

namespace MarkdigToXaml
{
    /// <summary>
    /// Renders markdown with Markdig.Wpf into a document that takes the style's resources. A
    /// clicked link is handed to the style instead of being opened.
    /// </summary>
    public class MarkdownXamlConverter : IMarkdownXamlConverter
    {
        private readonly MarkdownPipeline _pipeline = new MarkdownPipelineBuilder().UseSupportedExtensions().Build();

        public FlowDocument Convert(string markdown, IFlowDocumentStyle style)
        {
            var document = Markdig.Wpf.Markdown.ToFlowDocument(markdown, _pipeline);
            document.Resources.MergedDictionaries.Add(style.Resources);
            document.CommandBindings.Add(new CommandBinding(Commands.Hyperlink, (sender, args) =>
            {
                if (Uri.TryCreate(args.Parameter?.ToString(), UriKind.Absolute, out var uri))
                    style.OnHyperlinkClicked(uri);
            }));
            return document;
        }
    }
}
