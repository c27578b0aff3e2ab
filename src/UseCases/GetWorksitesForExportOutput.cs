/*
 * Export table shape: header names and rows of string cells. ListSeparator is read from the
 * current UI culture on every access, so it follows the culture of the request using it.
 */
using System.Globalization;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class GetWorksitesForExportOutput
{
    public IEnumerable<string> Headers { get; set; } = null!;
    public IEnumerable<GetWorksitesForExportRowOutput> Rows { get; set; } = null!;

    public string ListSeparator => CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
}

public class GetWorksitesForExportRowOutput
{
    public IEnumerable<string> RowData { get; set; }
    public GetWorksitesForExportRowOutput() { }
}
