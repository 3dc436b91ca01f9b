using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;
using static DataImpExp.Tests.TestSupport;

namespace DataImpExp.Tests
{
    /// <summary>
    /// Excel 导出：表头、多表、多级表头、映射
    /// </summary>
    public class ExcelTests
    {
        private static DataSet CreateDataSet()
        {
            DataSet set = new DataSet();
            for (int i = 1; i <= 3; i++)
            {
                DataTable table = CreateTable("T" + i + "_设备" + i);
                table.Rows.RemoveAt(i - 1);
                set.Tables.Add(table);
            }
            return set;
        }

        [Theory]
        [InlineData("data.xls", false)]
        [InlineData("data.xlsx", true)]
        public void DataSetGivesOneSheetPerTable(string name, bool sync)
        {
            string file = TempFile(name);
            DataSet set = CreateDataSet();
            DataImpExpProvider provider = Provider();
            if (sync)
            {
                provider.SyncDataExp(file, set);
            }
            else
            {
                provider.DataExp(file, set);
            }
            Assert.Contains("成功导出行数：6", provider.ImpExpLogResult);

            IWorkbook book = ReadWorkbook(file);
            Assert.Equal(3, book.NumberOfSheets);
            for (int i = 0; i < 3; i++)
            {
                ISheet sheet = book.GetSheetAt(i);
                Assert.Equal("设备" + (i + 1), sheet.SheetName);
                Assert.Equal("设备名称", Cell(sheet, 0, 0));
                Assert.Equal(set.Tables[i].Rows[0]["Name"], Cell(sheet, 1, 0));
                Assert.Equal(set.Tables[i].Rows[1]["Name"], Cell(sheet, 2, 0));
            }
        }

        [Fact]
        public void MultiLevelCaptionsGiveMergedHeaderAndImportBack()
        {
            string file = TempFile("data.xls");
            DataTable source = CreateTable();
            source.Columns["Name"].Caption = "基本|设备名称";
            source.Columns["Count"].Caption = "基本|数量";
            Provider().DataExp(file, source);

            ISheet sheet = ReadWorkbook(file).GetSheetAt(0);
            Assert.Equal("基本", Cell(sheet, 0, 0));
            Assert.Equal("数量", Cell(sheet, 1, 1));
            Assert.Equal("单价", Cell(sheet, 0, 2));
            Assert.Contains(sheet.MergedRegions, r => r.FormatAsString() == "A1:B1");
            Assert.Contains(sheet.MergedRegions, r => r.FormatAsString() == "C1:C2");

            DataTable target = source.Clone();
            Import(Provider(), file, target);
            AssertSameRows(source, target);
        }

        private const string Mapping =
            "<DataMappings><TableMapping DataSourceID=\"Device\" TableName=\"设备清单\" DataStartRowIndex=\"3\" DataStartColumnIndex=\"2\" ImportDataStartRow=\"5\">" +
            "<FieldMapping SourceField=\"设备名称\" DestField=\"名称\" Import=\"true\" />" +
            "<FieldMapping SourceField=\"数量\" DestField=\"台数\" Import=\"true\" />" +
            "<FieldMapping SourceField=\"单价\" DestField=\"单价\" Import=\"false\" />" +
            "</TableMapping></DataMappings>";

        /// <summary>
        /// 在工作表中从 (firstRow, firstCol) 起写入各行文字
        /// </summary>
        private static void WriteRows(ISheet sheet, int firstRow, int firstCol, params string[][] rows)
        {
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r + firstRow);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    row.CreateCell(c + firstCol).SetCellValue(rows[r][c]);
                }
            }
        }

        /// <summary>
        /// 映射的工作表“设备清单”：第1行标题，第3行起B列为表头，第4行为说明，第5行起为数据
        /// </summary>
        private static HSSFWorkbook CreateMappedBook()
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("设备清单");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("设备报表");
            WriteRows(sheet, 2, 1,
                new[] { "名称", "台数", "单价" },
                new[] { "（名称）", "（台）", "（元）" },
                new[] { "车床", "3", "100" },
                new[] { "铣床", "4", "200" });
            return book;
        }

        private static void WriteBook(string file, IWorkbook book)
        {
            using (FileStream fs = File.Create(file))
            {
                book.Write(fs);
            }
        }

        [Fact]
        public void MappedImportReadsMappedColumnsFromMappedStartRow()
        {
            string file = TempFile("data.xls");
            WriteBook(file, CreateMappedBook());

            DataImpExpProvider provider = Provider();
            provider.DataMappingXml = Mapping;
            DataTable target = CreateTable().Clone();
            Import(provider, file, target);
            Assert.Equal(2, target.Rows.Count);
            Assert.Equal(new object[] { "车床", 3, DBNull.Value, DBNull.Value }, target.Rows[0].ItemArray);
            Assert.Equal(new object[] { "铣床", 4, DBNull.Value, DBNull.Value }, target.Rows[1].ItemArray);
        }

        [Fact]
        public void DataSetImportDialogFillsEachTableFromItsMappedSheet()
        {
            string file = TempFile("data.xls");
            HSSFWorkbook book = CreateMappedBook();
            WriteRows(book.CreateSheet("备件清单"), 0, 0, new[] { "备件", "数量" }, new[] { "轴承", "8" });
            WriteBook(file, book);

            DataImpExpProvider provider = Provider();
            provider.DataMappingXml = Mapping.Replace("</DataMappings>",
                "<TableMapping DataSourceID=\"Spare\" TableName=\"备件清单\">" +
                "<FieldMapping SourceField=\"设备名称\" DestField=\"备件\" Import=\"true\" />" +
                "<FieldMapping SourceField=\"数量\" DestField=\"数量\" Import=\"true\" />" +
                "</TableMapping></DataMappings>");
            DataTable device = CreateTable().Clone();
            DataTable spare = CreateTable("Spare").Clone();
            Drive<ImportDataForm>(() => provider.DataImp(new DataSet { Tables = { device, spare } }), form =>
            {
                form.fullFileName = file;
                Call(form, "InitWindowByFileType");
                Field<CheckBox>(form, "multipleCbx").Checked = true;
                Field<SimpleButton>(form, "b_OK").PerformClick();
            });
            Assert.Equal(2, device.Rows.Count);
            Assert.Equal(new object[] { "铣床", 4, DBNull.Value, DBNull.Value }, device.Rows[1].ItemArray);
            Assert.Single(spare.Rows);
            Assert.Equal(new object[] { "轴承", 8, DBNull.Value, DBNull.Value }, spare.Rows[0].ItemArray);
        }

        [Fact]
        public void MappedExportNamesSheetFromMappingAndImportsBack()
        {
            const string mapping = "<DataMappings><TableMapping DataSourceID=\"Device\" TableName=\"设备清单\">" +
                "<FieldMapping SourceField=\"设备名称\" DestField=\"设备名称\" Import=\"true\" />" +
                "<FieldMapping SourceField=\"数量\" DestField=\"数量\" Import=\"true\" />" +
                "</TableMapping></DataMappings>";
            string file = TempFile("data.xlsx");
            DataImpExpProvider provider = Provider();
            provider.DataMappingXml = mapping;
            provider.DataExp(file, new DataSet { Tables = { CreateTable() } });
            Assert.Equal("设备清单", ReadWorkbook(file).GetSheetAt(0).SheetName);

            DataTable target = CreateTable().Clone();
            provider = Provider();
            provider.DataMappingXml = mapping;
            Import(provider, file, target);
            Assert.Equal(3, target.Rows.Count);
            Assert.Equal(new object[] { "钻床", 5, DBNull.Value, DBNull.Value }, target.Rows[2].ItemArray);
        }

        [Fact]
        public void ColumnWithNumberFormatKeepsItsValues()
        {
            string file = TempFile("data.xls");
            DataImpExpProvider provider = Provider();
            provider.StringFormatDic = new Dictionary<string, string> { { "Device.Price", "0.00" } };
            provider.DataExp(file, CreateTable());
            Assert.Equal("12500.5", Cell(ReadWorkbook(file).GetSheetAt(0), 1, 2));
        }

        [Fact]
        public void BlankOriginalValueCellImports()
        {
            string file = TempFile("data.xls");
            DataTable source = CreateTable();
            source.Columns["Price"].Caption = "设备原值";
            source.Rows[1]["Price"] = DBNull.Value;
            Provider().DataExp(file, source);
            DataTable target = source.Clone();
            Import(Provider(), file, target);
            AssertSameRows(source, target);
        }

        [Fact]
        public void ExportOverUnreadableWorkbookLogsItsCause()
        {
            string file = TempFile("data.xls");
            File.WriteAllText(file, "不是工作簿");
            DataImpExpProvider provider = Provider();
            provider.DataExp(file, new DataSet { Tables = { CreateTable() } });
            Assert.Contains("部分数据导出失败", provider.ImpExpLogResult);
            string log = ReadLog();
            Assert.Contains("Your stream was neither an OLE2 stream, nor an OOXML stream", log);
            Assert.DoesNotContain(new NullReferenceException().Message.TrimEnd('.'), log);
        }
    }
}
