/*
 * Stand-in for GemBox.Spreadsheet (a commercial spreadsheet library), which no registry serves.
 * It keeps the members the program calls and hands the work on to served packages: .xls and
 * .xlsx files are read and written with NPOI (a loaded template keeps its layout when saved),
 * .csv files are read and written with CsvHelper. A workbook is held as an NPOI workbook; a
 * loaded CSV file becomes its single sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace GemBox.Spreadsheet
{
    /// <summary>The stand-in needs no licence key; the call is kept for the program's code.</summary>
    public static class SpreadsheetInfo
    {
        public static void SetLicense(string pLicenseKey)
        {
        }
    }

    public enum CsvType
    {
        CommaDelimited,
        SemicolonDelimited
    }

    public sealed class CsvLoadOptions
    {
        public CsvLoadOptions(CsvType pType)
        {
            Type = pType;
        }

        public CsvType Type { get; }

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>Text that reads as a number becomes a numeric cell.</summary>
        public bool ParseNumbers { get; set; } = true;
    }

    public sealed class CsvSaveOptions
    {
        public CsvSaveOptions(CsvType pType)
        {
            Type = pType;
        }

        public CsvType Type { get; }

        public Encoding Encoding { get; set; } = Encoding.UTF8;
    }

    public sealed class ExcelFile
    {
        private readonly IWorkbook mWorkbook;

        private ExcelFile(IWorkbook pWorkbook)
        {
            mWorkbook = pWorkbook;
            Worksheets = new ExcelWorksheetCollection(pWorkbook);
        }

        public ExcelWorksheetCollection Worksheets { get; }

        /// <summary>A .csv file is read comma-delimited; any other file as an .xls or .xlsx workbook.</summary>
        public static ExcelFile Load(string pPath)
        {
            if (IsCsv(pPath))
                return Load(pPath, new CsvLoadOptions(CsvType.CommaDelimited));
            using (var vStream = File.OpenRead(pPath))
                return new ExcelFile(WorkbookFactory.Create(vStream));
        }

        public static ExcelFile Load(string pPath, CsvLoadOptions pOptions)
        {
            var vWorkbook = new XSSFWorkbook();
            var vSheet = vWorkbook.CreateSheet(Path.GetFileNameWithoutExtension(pPath));
            using (var vStreamReader = new StreamReader(pPath, pOptions.Encoding, true))
            using (var vReader = CsvReader.Create(vStreamReader, new CsvReaderOptions
                   {
                       Separator = Separator(pOptions.Type),
                       HasHeader = false,
                       FieldCountMismatch = CsvFieldCountHandling.Allow,
                       SkipEmptyLines = false
                   }, false))
            {
                var vRowIndex = 0;
                while (vReader.Read())
                {
                    var vRow = vSheet.CreateRow(vRowIndex++);
                    for (var vI = 0; vI < vReader.FieldCount; vI++)
                    {
                        var vText = vReader.GetString(vI);
                        if (string.IsNullOrEmpty(vText))
                            continue;
                        var vCell = vRow.CreateCell(vI);
                        if (pOptions.ParseNumbers && double.TryParse(vText, NumberStyles.Float, CultureInfo.CurrentCulture, out var vNumber))
                            vCell.SetCellValue(vNumber);
                        else
                            vCell.SetCellValue(vText);
                    }
                }
            }
            return new ExcelFile(vWorkbook);
        }

        /// <summary>A .csv path is written comma-delimited; any other path in the format of the loaded workbook.</summary>
        public void Save(string pPath)
        {
            if (IsCsv(pPath))
            {
                Save(pPath, new CsvSaveOptions(CsvType.CommaDelimited));
                return;
            }
            using (var vStream = File.Create(pPath))
                mWorkbook.Write(vStream, false);
        }

        /// <summary>Writes the first worksheet, every row as wide as the widest one.</summary>
        public void Save(string pPath, CsvSaveOptions pOptions)
        {
            var vSheet = Worksheets[0];
            var vWidth = vSheet.Rows.Select(vR => vR.AllocatedCells.Count()).DefaultIfEmpty(0).Max();
            using (var vStreamWriter = new StreamWriter(pPath, false, pOptions.Encoding))
            using (var vWriter = CsvWriter.Create(vStreamWriter, new CsvWriterOptions { Separator = Separator(pOptions.Type), HasHeader = false }, false))
            {
                foreach (var vRow in vSheet.Rows)
                    vWriter.WriteRecord(Enumerable.Range(0, vWidth).Select(vI => Convert.ToString(vRow.Cells[vI].Value, CultureInfo.CurrentCulture) ?? string.Empty).ToArray());
            }
        }

        private static bool IsCsv(string pPath) => string.Equals(Path.GetExtension(pPath), ".csv", StringComparison.OrdinalIgnoreCase);

        private static char Separator(CsvType pType) => pType == CsvType.SemicolonDelimited ? ';' : ',';
    }

    public sealed class ExcelWorksheetCollection : IEnumerable<ExcelWorksheet>
    {
        private readonly IWorkbook mWorkbook;

        internal ExcelWorksheetCollection(IWorkbook pWorkbook)
        {
            mWorkbook = pWorkbook;
        }

        public ExcelWorksheet this[int pIndex] => new ExcelWorksheet(mWorkbook.GetSheetAt(pIndex));

        public ExcelWorksheet this[string pName]
        {
            get
            {
                var vSheet = mWorkbook.GetSheet(pName);
                return vSheet == null ? null : new ExcelWorksheet(vSheet);
            }
        }

        public IEnumerator<ExcelWorksheet> GetEnumerator()
        {
            for (var vI = 0; vI < mWorkbook.NumberOfSheets; vI++)
                yield return this[vI];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ExcelWorksheet
    {
        private readonly ISheet mSheet;

        internal ExcelWorksheet(ISheet pSheet)
        {
            mSheet = pSheet;
            Rows = new ExcelRowCollection(pSheet);
            Cells = new CellRange(pSheet, -1);
        }

        public string Name => mSheet.SheetName;

        public ExcelRowCollection Rows { get; }

        /// <summary>Cells by address, such as Cells["B8"].</summary>
        public CellRange Cells { get; }

        /// <summary>
        /// Adds one DataTable row per sheet row from the start row on; the columns of the table
        /// take the cells from the start column on, each value converted to the column's type.
        /// </summary>
        public void ExtractToDataTable(DataTable pTable, ExtractToDataTableOptions pOptions)
        {
            for (var vRowIndex = pOptions.StartRow; vRowIndex < pOptions.StartRow + pOptions.NumberOfRows; vRowIndex++)
            {
                var vCells = Rows[vRowIndex].Cells;
                var vDataRow = pTable.NewRow();
                foreach (DataColumn vColumn in pTable.Columns)
                {
                    var vValue = vCells[pOptions.StartColumn + vColumn.Ordinal].Value;
                    vDataRow[vColumn] = vValue == null ? DBNull.Value
                        : vColumn.DataType == typeof(string) ? Convert.ToString(vValue, CultureInfo.CurrentCulture)
                        : Convert.ChangeType(vValue, vColumn.DataType, CultureInfo.CurrentCulture);
                }
                pTable.Rows.Add(vDataRow);
            }
        }
    }

    public sealed class ExtractToDataTableOptions
    {
        public ExtractToDataTableOptions(int pStartRow, int pStartColumn, int pNumberOfRows)
        {
            StartRow = pStartRow;
            StartColumn = pStartColumn;
            NumberOfRows = pNumberOfRows;
        }

        public int StartRow { get; }

        public int StartColumn { get; }

        public int NumberOfRows { get; }
    }

    /// <summary>The rows from the first to the last one that holds a cell.</summary>
    public sealed class ExcelRowCollection : IEnumerable<ExcelRow>
    {
        private readonly ISheet mSheet;

        internal ExcelRowCollection(ISheet pSheet)
        {
            mSheet = pSheet;
        }

        public int Count => mSheet.PhysicalNumberOfRows == 0 ? 0 : mSheet.LastRowNum + 1;

        public ExcelRow this[int pIndex] => new ExcelRow(mSheet, pIndex);

        public IEnumerator<ExcelRow> GetEnumerator()
        {
            var vCount = Count;
            for (var vI = 0; vI < vCount; vI++)
                yield return this[vI];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ExcelRow
    {
        private readonly ISheet mSheet;
        private readonly int mIndex;

        internal ExcelRow(ISheet pSheet, int pIndex)
        {
            mSheet = pSheet;
            mIndex = pIndex;
            Cells = new CellRange(pSheet, pIndex);
        }

        /// <summary>Cells by column index (0 = column A).</summary>
        public CellRange Cells { get; }

        /// <summary>The cells from column A to the last one the row holds.</summary>
        public IEnumerable<ExcelCell> AllocatedCells
        {
            get
            {
                var vRow = mSheet.GetRow(mIndex);
                var vLast = vRow?.LastCellNum ?? 0;
                for (var vI = 0; vI < vLast; vI++)
                    yield return new ExcelCell(mSheet, mIndex, vI);
            }
        }
    }

    /// <summary>The cells of a worksheet (by address) or of one row (by column index).</summary>
    public sealed class CellRange
    {
        private readonly ISheet mSheet;
        private readonly int mRow;

        internal CellRange(ISheet pSheet, int pRow)
        {
            mSheet = pSheet;
            mRow = pRow;
        }

        public ExcelCell this[int pColumn]
        {
            get
            {
                if (mRow < 0 || pColumn < 0)
                    throw new ArgumentOutOfRangeException(nameof(pColumn));
                return new ExcelCell(mSheet, mRow, pColumn);
            }
        }

        public ExcelCell this[string pAddress]
        {
            get
            {
                var vReference = new CellReference(pAddress);
                return new ExcelCell(mSheet, vReference.Row, vReference.Col);
            }
        }
    }

    public sealed class ExcelCell
    {
        private readonly ISheet mSheet;
        private readonly int mRow;
        private readonly int mColumn;

        internal ExcelCell(ISheet pSheet, int pRow, int pColumn)
        {
            mSheet = pSheet;
            mRow = pRow;
            mColumn = pColumn;
        }

        /// <summary>
        /// null, a string, a double, a bool or (for a date-formatted number) a DateTime; a formula
        /// gives its last result. Numbers of any type are stored as double, other values as text.
        /// </summary>
        public object Value
        {
            get
            {
                var vCell = mSheet.GetRow(mRow)?.GetCell(mColumn);
                if (vCell == null)
                    return null;
                var vType = vCell.CellType == CellType.Formula ? vCell.CachedFormulaResultType : vCell.CellType;
                switch (vType)
                {
                    case CellType.Numeric:
                        return DateUtil.IsCellDateFormatted(vCell) ? (object)vCell.DateCellValue : vCell.NumericCellValue;
                    case CellType.String:
                        return vCell.StringCellValue;
                    case CellType.Boolean:
                        return vCell.BooleanCellValue;
                    default:
                        return null;
                }
            }
            set
            {
                var vRow = mSheet.GetRow(mRow) ?? mSheet.CreateRow(mRow);
                var vCell = vRow.GetCell(mColumn) ?? vRow.CreateCell(mColumn);
                switch (value)
                {
                    case null:
                        vCell.SetBlank();
                        break;
                    case string vText:
                        vCell.SetCellValue(vText);
                        break;
                    case bool vFlag:
                        vCell.SetCellValue(vFlag);
                        break;
                    case IConvertible vNumber when value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal:
                        vCell.SetCellValue(vNumber.ToDouble(CultureInfo.InvariantCulture));
                        break;
                    default:
                        vCell.SetCellValue(Convert.ToString(value, CultureInfo.CurrentCulture));
                        break;
                }
            }
        }
    }
}
