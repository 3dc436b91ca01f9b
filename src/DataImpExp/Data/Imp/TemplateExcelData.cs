namespace DataImpExp.Data.Imp
{
    /// <summary>
    /// 模板Excel文件：按映射XML（DataMappingXml）指定的表、表头、起始行列导入
    /// （映射规则由OledbFile的导入流程按DataMappingXml执行）
    /// </summary>
    internal class TemplateExcelData : ExcelData
    {
    }
}
