/*
 * Two export formats; ExcelFormat is zero and so is the default value.
 */
namespace Elsalin.Utils.FileSystem
{
    public enum ExportDataHelper_ExportFormat{ExcelFormat,XMLFormat}
}
