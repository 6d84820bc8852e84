/*
 * Internal labels for kinds of document section, with Unspecified as the default value 0.
 */
namespace MigraDocReporting
{
    internal enum SectionKind
    {
        Unspecified,
        TitlePage,
        Contents,
        Body,
        Appendix,
        Image,
        PageField,
        Text
    }
}
