using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Xunit;
using static DataImpExp.Tests.TestSupport;

namespace DataImpExp.Tests
{
    /// <summary>
    /// 指定文件名的直接导出与导入
    /// </summary>
    public class ExportImportTests
    {
        [Theory]
        [InlineData("data.txt")]
        [InlineData("data.csv")]
        [InlineData("data.xls")]
        [InlineData("data.xlsx")]
        [InlineData("data.mdb")]
        public void ExportedFileImportsBackTheSameRows(string name)
        {
            // Each case gets its own new directory, so no file from an earlier run can be picked
            // up.
            string file = TempFile(name);
            DataTable source = CreateTable();
            DataImpExpProvider provider = Provider();
            provider.DataExp(file, source);
            // Three rows were exported, and the log holds no failure text.
            Assert.Contains("成功导出行数：3", provider.ImpExpLogResult);
            Assert.DoesNotContain("失败", provider.ImpExpLogResult);

            // Clone copies the columns and their captions but no rows, so the import fills an
            // empty table that has the same schema.
            DataTable target = source.Clone();
            Import(Provider(), file, target);
            AssertSameRows(source, target);
        }

        [Fact]
        public void ImportCompleteHandlerSeesImportedRows()
        {
            string file = TempFile("data.txt");
            Provider().DataExp(file, CreateTable());
            DataTable target = CreateTable().Clone();
            // The count is taken inside the completion handler, so all 3 rows are already in the
            // table when the event is raised.
            Assert.Equal(3, Import(Provider(), file, target));
        }

        [Fact]
        public void TxtExportWritesChineseHeaderAndOnlySelectedRows()
        {
            string file = TempFile("data.txt");
            //已有的文件被覆盖
            Provider().DataExp(file, CreateTable());
            DataImpExpProvider provider = Provider();
            // Rows 0 and 2 are selected, giving a header plus 2 lines, 3 in total. The last line
            // is row index 2.
            provider.selectedRows = new System.Collections.Generic.List<int> { 0, 2 };
            provider.DataExp(file, CreateTable());
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            // The header uses the column captions, and every field ends with a tab, the last one
            // too.
            Assert.Equal("设备名称\t数量\t单价\t购置日期\t", lines[0]);
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("钻床\t5\t", lines[2]);
        }

        [Fact]
        public void Gb2312TxtWithoutBomImports()
        {
            string file = TempFile("data.txt");
            // The file has no byte order mark and only two of the four columns, so the import has
            // to detect the encoding and map just the matching headers.
            File.WriteAllText(file, "设备名称\t数量\r\n刨床\t7\r\n", Encoding.GetEncoding("gb2312"));
            DataTable target = CreateTable().Clone();
            Import(Provider(), file, target);
            Assert.Single(target.Rows);
            Assert.Equal("刨床", target.Rows[0]["Name"]);
            Assert.Equal(7, target.Rows[0]["Count"]);
        }

        [Fact]
        public void FileWithoutMatchingHeaderImportsNothing()
        {
            string file = TempFile("data.csv");
            File.WriteAllText(file, "名称,型号\r\n车床,C6140\r\n", Encoding.GetEncoding("gb2312"));
            DataTable target = CreateTable().Clone();
            // No header matches a caption, so 0 rows arrive, yet the completion event is still
            // raised.
            Assert.Equal(0, Import(Provider(), file, target));
        }

        [Fact]
        public void HtmlExportWritesTableAndStyleSheet()
        {
            string file = TempFile("data.html");
            DataImpExpProvider provider = Provider();
            provider.DataExp(file, CreateTable());
            // Decoding makes the asserts match the text whether it was written literally or as
            // character references.
            string html = System.Net.WebUtility.HtmlDecode(File.ReadAllText(file));
            Assert.Contains("<TR class = \"Header\"><TD>设备名称</TD>", html);
            Assert.Contains("<TR><TD>铣床</TD><TD>1</TD>", html);
            Assert.Contains("href=\"", html);
            //样式表写在“文件名_files”目录下（路径按导出代码的 \ 分隔）
            string css = File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "data_files") + "\\HtmlStyle.css");
            Assert.Contains("tr.Header", css);
        }

        [Theory]
        [InlineData("data.doc")]
        [InlineData("missing/data.csv")]
        public void FailedExportIsReported(string name)
        {
            string file = TempFile(name);
            DataImpExpProvider provider = Provider();
            provider.DataExp(file, CreateTable());
            Assert.Contains("成功导出行数：0", provider.ImpExpLogResult);
            Assert.Contains("部分数据导出失败", provider.ImpExpLogResult);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void AccessKeepsLongTextLargeNumbersAndBytes()
        {
            string file = TempFile("data.mdb");
            DataTable source = CreateTable();
            // 5000000000 is above the Int32 maximum of 2147483647, and the 300-character name is
            // longer than 255 characters.
            source.Columns.Add("Serial", typeof(long)).Caption = "编号";
            source.Columns.Add("Photo", typeof(byte[])).Caption = "照片";
            source.Rows[0]["Name"] = new string('车', 300);
            source.Rows[0]["Serial"] = 5000000000L;
            source.Rows[0]["Photo"] = new byte[] { 1, 2, 3 };
            DataTable spare = source.Copy();
            // Copy keeps the name "Device", and a DataSet rejects two tables with the same name.
            spare.TableName = "Spare";
            DataImpExpProvider provider = Provider();
            provider.DataExp(file, new DataSet { Tables = { source, spare } });
            // 2 tables of 3 rows each make 6 exported rows. Only the 3 rows of "Device" are
            // expected back.
            Assert.Contains("成功导出行数：6", provider.ImpExpLogResult);

            DataTable target = source.Clone();
            Import(Provider(), file, target);
            AssertSameRows(source, target);
        }

        [Fact]
        public void CsvValueWithQuotesImportsBack()
        {
            string file = TempFile("data.csv");
            DataTable source = CreateTable();
            // Embedded double quotes have to survive both the CSV write and the CSV read.
            source.Rows[0]["Name"] = "\"精密\"车床";
            Provider().DataExp(file, source);
            DataTable target = source.Clone();
            Import(Provider(), file, target);
            AssertSameRows(source, target);
        }

        [Fact]
        public void ImportOfUnsupportedFileCompletesWithoutRows()
        {
            string file = TempFile("data.doc");
            File.WriteAllText(file, "设备名称\r\n车床\r\n");
            // The completion event fires even when the import fails. Without it, Import would wait
            // until its 60-second assert.
            Assert.Equal(0, Import(Provider(), file, CreateTable().Clone()));
            Assert.Contains("部分数据导入失败", ReadLog());
        }

        [Fact]
        public void ImportDialogProgressStaysWithinHundred()
        {
            string file = TempFile("data.csv");
            DataTable source = CreateTable();
            // 20 more rows make 23, so progress is reported more than once.
            for (int i = 0; i < 20; i++)
            {
                source.Rows.Add("刨床" + i, i, 1.5, new DateTime(2024, 1, 1));
            }
            Provider().DataExp(file, source);

            List<int> progress = new List<int>();
            DataTable target = source.Clone();
            Drive<ImportDataForm>(() => Provider().DataImp(target), form =>
            {
                form.fullFileName = file;
                // The private setup is called by reflection after fullFileName is set, the way the
                // dialog would prepare itself.
                Call(form, "InitWindowByFileType");
                form.ImportData();
                //进度在界面线程上报告，此时尚未处理
                form.backworker.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);
            });
            AssertSameRows(source, target);
            Assert.NotEmpty(progress);
            Assert.All(progress, p => Assert.InRange(p, 0, 100));
        }
    }
}
