/*
 * Turns each linked source's FilterBank into a ConvertedFilter at construction, by running it
 * through the extractor and then the converter, and exposes the results under their original keys
 * together with a title and symbol. No conversion happens after construction, so Series reflects
 * the banks as they were when passed in.
 */
using System.Collections.Generic;

public class LinkedFilterDefinition : IValueGroup
{
    private readonly ITransformer converter;
    private readonly IConverter extractor;
    private readonly Dictionary<string, ConvertedFilter> linkedSourcesToS3FilterDefinitionReplacement;
    private string title;
    private string symbol;

    internal LinkedFilterDefinition(string title, string symbol, IDictionary<string, FilterBank> linkedSourcesToS3FilterMap, ITransformer converter, IConverter extractor)
    {
        // The three guards run before any conversion, so a missing dependency fails without
        // partial work; title and symbol are not checked.
        ArgumentGuard.CheckNotNull(linkedSourcesToS3FilterMap, "linkedSourcesToS3FilterMap");
        ArgumentGuard.CheckNotNull(converter, "converter");
        ArgumentGuard.CheckNotNull(extractor, "extractor");
        this.converter = converter;
        this.extractor = extractor;

        this.linkedSourcesToS3FilterDefinitionReplacement = new Dictionary<string, ConvertedFilter>();
        foreach (KeyValuePair<string, FilterBank> keyValuePair in linkedSourcesToS3FilterMap)
        {
            this.linkedSourcesToS3FilterDefinitionReplacement.Add(keyValuePair.Key, this.GetReplacement(keyValuePair.Value));
        }

        this.Title = title;
        this.Symbol = symbol;
    }

    public string Title
    {
        get
        {
            return this.title;
        }
        private set
        {
            this.title = value;
        }
    }

    public string Symbol
    {
        get
        {
            return this.symbol;
        }
        private set
        {
            this.symbol = value;
        }
    }

    public IDictionary<string, ConvertedFilter> Series
    {
        get
        {
            // The stored dictionary itself is returned, not a copy.
            return this.linkedSourcesToS3FilterDefinitionReplacement;
        }
    }

    ConvertedFilter GetReplacement(FilterBank filterBank)
    {
        // Order matters here: the extractor's output is the converter's input.
        return this.converter.Transform(this.extractor.Convert(filterBank));
    }
}
