// DevExpress.XtraEditors 的替身。
// DevExpress 是商业 WinForms 套件，没有包源提供；这里的类型都是 WinForms 控件的薄子类，
// 做同样的事，只含本项目窗体用到的类型与成员，使窗体能在 Mono 下打开并工作。
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// 窗体
    /// </summary>
    public class XtraForm : Form
    {
    }

    /// <summary>
    /// 按钮
    /// </summary>
    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            this.Appearance = new AppearanceObject(this);
        }

        /// <summary>
        /// 外观（字体）
        /// </summary>
        public AppearanceObject Appearance { get; private set; }
    }

    /// <summary>
    /// 标签
    /// </summary>
    public class LabelControl : Label
    {
        public LabelControl()
        {
            //与 DevExpress 一样按文字自动调整大小
            this.AutoSize = true;
            this.Appearance = new AppearanceObject(this);
        }

        /// <summary>
        /// 外观（字体）
        /// </summary>
        public AppearanceObject Appearance { get; private set; }
    }

    /// <summary>
    /// 文本框
    /// </summary>
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            this.Properties = new RepositoryItemTextEdit(this);
        }

        /// <summary>
        /// 编辑器属性
        /// </summary>
        public RepositoryItemTextEdit Properties { get; private set; }

        /// <summary>
        /// 编辑值，即文本
        /// </summary>
        public object EditValue
        {
            get { return this.Text; }
            set { this.Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// 复选框，文字为 Properties.Caption
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            this.Properties = new RepositoryItemCheckEdit(this);
        }

        /// <summary>
        /// 编辑器属性
        /// </summary>
        public RepositoryItemCheckEdit Properties { get; private set; }

        /// <summary>
        /// 编辑值：true 为选中，false 为未选中
        /// </summary>
        public object EditValue
        {
            get { return this.Checked; }
            set { this.Checked = value is bool && (bool)value; }
        }
    }

    /// <summary>
    /// 下拉框，选项在 Properties.Items 中
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            this.Properties = new RepositoryItemComboBox(this);
        }

        /// <summary>
        /// 编辑器属性
        /// </summary>
        public RepositoryItemComboBox Properties { get; private set; }

        /// <summary>
        /// 编辑值，即文本
        /// </summary>
        public object EditValue
        {
            get { return this.Text; }
            set { this.Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// 面板
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            this.BorderStyle = BorderStyles.Default;
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = ToWinForms(value);
            }
        }

        /// <summary>
        /// 边框样式换成 WinForms 的：NoBorder 无边框，其余单线边框
        /// </summary>
        internal static System.Windows.Forms.BorderStyle ToWinForms(BorderStyles style)
        {
            return style == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// 复选列表框，项为 CheckedListBoxItem；项的 CheckState 与列表中显示的勾选始终一致
    /// </summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public CheckedListBoxControl()
        {
            this.Items = new CheckedListBoxItemCollection(this, base.Items);
            //与 DevExpress 一样单击即勾选
            this.CheckOnClick = true;
            this.BorderStyle = BorderStyles.Default;
        }

        /// <summary>
        /// 列表项
        /// </summary>
        public new CheckedListBoxItemCollection Items { get; private set; }

        /// <summary>
        /// 边框样式
        /// </summary>
        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = PanelControl.ToWinForms(value);
            }
        }

        /// <summary>
        /// 项的 CheckState 改变后，更新列表中该项的勾选
        /// </summary>
        internal void UpdateCheck(CheckedListBoxItem item)
        {
            int index = base.Items.IndexOf(item);
            if (index >= 0 && GetItemCheckState(index) != item.checkState)
            {
                SetItemCheckState(index, item.checkState);
            }
        }

        /// <summary>
        /// 列表中的勾选改变时（点击或 SetItemCheckState），同步到项的 CheckState
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            CheckedListBoxItem item = base.Items[ice.Index] as CheckedListBoxItem;
            if (item != null)
            {
                item.checkState = ice.NewValue;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// 边框样式
    /// </summary>
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Office2003
    }

    /// <summary>
    /// 编辑器按钮的种类
    /// </summary>
    public enum ButtonPredefines
    {
        Combo
    }

    /// <summary>
    /// 编辑器按钮（WinForms 下拉框自带下拉按钮，这里只为设计器代码能编译）
    /// </summary>
    public class EditorButton
    {
        /// <summary>
        /// The kind is ignored in this stub. In DevExpress, EditorButton keeps it as its Kind, and
        /// the editor draws a button of that kind.
        /// </summary>
        public EditorButton(ButtonPredefines kind)
        {
        }
    }

    /// <summary>
    /// 下拉框的项，显示其值
    /// </summary>
    public class ComboBoxItem
    {
        internal readonly object value;

        public ComboBoxItem(object value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return Convert.ToString(value);
        }
    }

    /// <summary>
    /// 下拉框的项集合，即 ComboBox.Items；可放 ComboBoxItem 或任意值
    /// </summary>
    public class ComboBoxItemCollection
    {
        private readonly ComboBox.ObjectCollection items;

        internal ComboBoxItemCollection(ComboBox owner)
        {
            this.items = owner.Items;
        }

        public int Add(object item)
        {
            return items.Add(item);
        }

        public void AddRange(object[] items)
        {
            this.items.AddRange(items);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// 是否有值相同的项（ComboBoxItem 按其值比较）
        /// </summary>
        public bool Contains(object item)
        {
            object value = ValueOf(item);
            foreach (object o in items)
            {
                if (object.Equals(ValueOf(o), value))
                {
                    return true;
                }
            }
            return false;
        }

        private static object ValueOf(object item)
        {
            ComboBoxItem comboBoxItem = item as ComboBoxItem;
            return comboBoxItem != null ? comboBoxItem.value : item;
        }
    }

    /// <summary>
    /// 复选列表框的项
    /// </summary>
    public class CheckedListBoxItem
    {
        //勾选状态与所属的列表框（由 CheckedListBoxControl 维护）
        internal CheckState checkState;
        internal CheckedListBoxControl owner;

        public CheckedListBoxItem(object value) : this(value, CheckState.Unchecked)
        {
        }

        public CheckedListBoxItem(object value, CheckState checkState)
        {
            this.Value = value;
            this.checkState = checkState;
        }

        /// <summary>
        /// 项的值，列表中显示它
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// 勾选状态；设置时同时更新所属列表框中的勾选
        /// </summary>
        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                checkState = value;
                if (owner != null)
                {
                    owner.UpdateCheck(this);
                }
            }
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    /// <summary>
    /// 复选列表框的项集合，项存于 CheckedListBox.Items
    /// </summary>
    public class CheckedListBoxItemCollection : IEnumerable<CheckedListBoxItem>
    {
        private readonly CheckedListBoxControl owner;
        private readonly CheckedListBox.ObjectCollection items;

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner, CheckedListBox.ObjectCollection items)
        {
            this.owner = owner;
            this.items = items;
        }

        /// <summary>
        /// 按值取项，没有则为 null
        /// </summary>
        public CheckedListBoxItem this[object value]
        {
            get { return this.FirstOrDefault(item => object.Equals(item.Value, value)); }
        }

        public int Add(CheckedListBoxItem item)
        {
            item.owner = owner;
            return items.Add(item, item.checkState);
        }

        public void AddRange(CheckedListBoxItem[] items)
        {
            foreach (CheckedListBoxItem item in items)
            {
                Add(item);
            }
        }

        public void Clear()
        {
            foreach (CheckedListBoxItem item in this)
            {
                item.owner = null;
            }
            items.Clear();
        }

        /// <summary>
        /// 枚举项的副本，遍历时可改项的 CheckState
        /// </summary>
        public IEnumerator<CheckedListBoxItem> GetEnumerator()
        {
            return items.Cast<CheckedListBoxItem>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// 编辑器属性（Properties）的基类：外观与设计器代码的 BeginInit/EndInit
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        internal RepositoryItem(Control owner)
        {
            this.Appearance = new AppearanceObject(owner);
        }

        /// <summary>
        /// 外观（字体）
        /// </summary>
        public AppearanceObject Appearance { get; private set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// 文本框的属性
    /// </summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextBox owner;

        internal RepositoryItemTextEdit(TextBox owner) : base(owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// 密码字符
        /// </summary>
        public char PasswordChar
        {
            get { return owner.PasswordChar; }
            set { owner.PasswordChar = value; }
        }
    }

    /// <summary>
    /// 复选框的属性
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox owner;

        internal RepositoryItemCheckEdit(CheckBox owner) : base(owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// 复选框的文字
        /// </summary>
        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    /// <summary>
    /// 下拉框的属性
    /// </summary>
    public class RepositoryItemComboBox : RepositoryItem
    {
        internal RepositoryItemComboBox(ComboBox owner) : base(owner)
        {
            this.Items = new ComboBoxItemCollection(owner);
            this.Buttons = new List<EditorButton>();
        }

        /// <summary>
        /// 选项
        /// </summary>
        public ComboBoxItemCollection Items { get; private set; }

        /// <summary>
        /// 编辑器按钮（只保存，WinForms 下拉框自带下拉按钮）
        /// </summary>
        public List<EditorButton> Buttons { get; private set; }

        /// <summary>
        /// 边框样式（只保存，WinForms 下拉框不能设边框）
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
    }
}

namespace DevExpress.Utils
{
    /// <summary>
    /// 外观，只含字体：UseFont 为 true 时字体设在所属控件上
    /// </summary>
    public class AppearanceObject
    {
        private readonly Control owner;
        private Font font;

        internal AppearanceObject(Control owner)
        {
            this.owner = owner;
            this.Options = new AppearanceOptions(this);
        }

        /// <summary>
        /// 字体；设置时即启用（UseFont 为 true）
        /// </summary>
        public Font Font
        {
            get { return font ?? owner.Font; }
            set
            {
                font = value;
                Options.UseFont = value != null;
            }
        }

        /// <summary>
        /// 外观选项
        /// </summary>
        public AppearanceOptions Options { get; private set; }

        /// <summary>
        /// 按 UseFont 设置或恢复所属控件的字体
        /// </summary>
        internal void Apply()
        {
            if (Options.UseFont && font != null)
            {
                owner.Font = font;
            }
            else
            {
                owner.ResetFont();
            }
        }
    }

    /// <summary>
    /// 外观选项
    /// </summary>
    public class AppearanceOptions
    {
        private readonly AppearanceObject appearance;
        private bool useFont;

        internal AppearanceOptions(AppearanceObject appearance)
        {
            this.appearance = appearance;
        }

        /// <summary>
        /// 是否使用外观中的字体
        /// </summary>
        public bool UseFont
        {
            get { return useFont; }
            set
            {
                useFont = value;
                appearance.Apply();
            }
        }
    }
}
