using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NPOI.SS.UserModel;
using Xunit;
using static DataImpExp.Tests.TestSupport;

namespace DataImpExp.Tests
{
    /// <summary>
    /// 通过导入导出对话框
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// 在导出对话框中填入文件名、选择标题类型后确定
        /// </summary>
        private static void ExportThroughDialog(ExportDataForm form, string file, int titleType)
        {
            Assert.Equal("导出数据", form.Text);
            Field<TextEdit>(form, "te_fileName").Text = file;
            Field<ComboBoxEdit>(form, "cb_titleType").SelectedIndex = titleType;
            Field<SimpleButton>(form, "b_OK").PerformClick();
        }

        private static List<string> Items(ComboBox combo)
        {
            return combo.Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        [Fact]
        public void ExportDialogWritesEnglishTitleToExcel()
        {
            string file = TempFile("data.xlsx");
            DataImpExpProvider provider = Provider();
            Drive<ExportDataForm>(() => provider.DataExp(CreateTable()), form => ExportThroughDialog(form, file, 1));
            Assert.Contains("成功导出行数：3", provider.ImpExpLogResult);

            ISheet sheet = ReadWorkbook(file).GetSheetAt(0);
            Assert.Equal("Name", Cell(sheet, 0, 0));
            Assert.Equal("BuyDate", Cell(sheet, 0, 3));
            Assert.Equal("钻床", Cell(sheet, 3, 0));
        }

        [Fact]
        public void ExportDialogWritesChosenFieldsWithHostCaptions()
        {
            string file = TempFile("data.txt");
            DataImpExpProvider provider = Provider();
            provider.DataSourceCaotionDic = new Dictionary<string, string> { { "Name", "名称" } };
            Drive<ExportDataForm>(() => provider.DataExp(CreateTable()), form =>
            {
                Drive<AdvanceFrom>(() => Field<SimpleButton>(form, "b_chooseFields").PerformClick(), chooser =>
                {
                    chooser.clb_fileds.Items["单价"].CheckState = CheckState.Unchecked;
                    Field<SimpleButton>(chooser, "b_Ok").PerformClick();
                });
                ExportThroughDialog(form, file, 0);
            });
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            Assert.Equal("名称\t数量\t购置日期\t", lines[0]);
            Assert.StartsWith("车床\t3\t", lines[1]);
        }

        [Fact]
        public void ExportDialogStartsFromTemplate()
        {
            string template = TempFile("template.xls");
            Provider().DataExp(template, CreateTable("T_模板"));
            string file = TempFile("data.xls");
            DataImpExpProvider provider = Provider();
            provider.TemplateFilePath = template;
            Drive<ExportDataForm>(() => provider.DataExp(CreateTable()), form => ExportThroughDialog(form, file, 0));
            Assert.Equal("模板", ReadWorkbook(file).GetSheetAt(0).SheetName);
        }

        [Fact]
        public void DataSetExportDialogAddsEachTableToAccessAndImportDialogListsThem()
        {
            string file = TempFile("data.mdb");
            DataTable first = CreateTable("Device");
            DataTable second = CreateTable("Spare");
            second.Rows.RemoveAt(0);
            Drive<ExportDataForm>(() => Provider().DataExp(new DataSet { Tables = { first, second } }), form => ExportThroughDialog(form, file, 0));

            DataTable target = first.Clone();
            Drive<ImportDataForm>(() => Provider().DataImp(target), form =>
            {
                Assert.Equal("导入数据", form.Text);
                form.fullFileName = file;
                Call(form, "InitWindowByFileType");
                ComboBoxEdit tables = Field<ComboBoxEdit>(form, "cb_access_table");
                Assert.Equal(new List<string> { "Device", "Spare" }, Items(tables));
                tables.SelectedIndex = 1;
                Field<SimpleButton>(form, "b_OK").PerformClick();
            });
            AssertSameRows(second, target);
        }

        [Fact]
        public void ImportDialogListsExcelSheetsAndImportsTheChosenOne()
        {
            string file = TempFile("data.xls");
            DataTable first = CreateTable("A_设备");
            DataTable second = CreateTable("B_备件");
            second.Rows.RemoveAt(0);
            Provider().DataExp(file, new DataSet { Tables = { first, second } });

            DataTable target = CreateTable().Clone();
            Drive<ImportDataForm>(() => Provider().DataImp(target), form =>
            {
                form.fullFileName = file;
                Call(form, "InitWindowByFileType");
                ComboBoxEdit sheets = Field<ComboBoxEdit>(form, "cb_excel_sheet");
                Assert.Equal(new List<string> { "设备", "备件" }, Items(sheets));
                sheets.SelectedIndex = 0;
                Field<SimpleButton>(form, "b_OK").PerformClick();
            });
            AssertSameRows(first, target);
        }
    }
}
