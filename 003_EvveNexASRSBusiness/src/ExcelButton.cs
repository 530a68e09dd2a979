/*
 * Provides a button control that, when clicked, exports grid rows from the same page as an Excel
 * download. The column layout is copied from the GridView named by GridID. The rows come from the
 * handler a page attaches to GetExportToExcelSource, which returns a DataTable, or to
 * GetExportToExcelSource3, which returns an IList. Template columns have no data field to copy, so
 * they are mapped through BlockList entries declared as inner content. The grid is rendered as
 * HTML into a detached page and written to the response as UTF-16 text with an Excel content type
 * and an attachment filename built from ExcelName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;

namespace EvveNex.ASRS.Business
{
    [System.ComponentModel.DefaultProperty("Text")]
    [System.Web.UI.ToolboxData("<{0}:ExcelButton runat=server></{0}:ExcelButton>")]
     public    class ExcelButton : System.Web.UI.WebControls.Button
    {
        /// <summary>
        /// Handler that supplies the export rows as a DataTable; when one is attached, OnClick uses
        /// it instead of the IList handler.
        /// </summary>
        public delegate System.Data.DataTable GetExportToExcelSourceHandler();
        private GetExportToExcelSourceHandler dtOutPut;

        public delegate IList GetExportToExcelSourceHandler3();//调用GetExportToExcelSource3的方法，并返回IList
        private GetExportToExcelSourceHandler3 dtOutPut3;
        public ExcelButton()
        { }
        [System.ComponentModel.Bindable(true),
         System.ComponentModel.Category("Data"),
         System.ComponentModel.Description("out put excel name"),
         System.ComponentModel.Localizable(true)]
        public string ExcelName
        {

            get
            {
                // Kept in ViewState, so a name set in markup or code persists across postbacks;
                // when it is unset the getter returns an empty string, and the download is then
                // named ".xls".
                if (ViewState["ExcelName"] != null)
                {
                    return ((string)ViewState["ExcelName"]);
                }
                else
                    return "";
            }
            set
            {
                ViewState["ExcelName"] = value;
            }
        }

            [System.ComponentModel.Bindable(true),
         System.ComponentModel.Category("Data"),
         System.ComponentModel.Description("是否導出隐藏列 True:是 Flase:否"),
         System.ComponentModel.Localizable(true)]
        public bool IsVisibleColOut
        {

            get
            {
                if (ViewState["IsVisibleColOut"] != null)
                {
                    return ((bool)ViewState["IsVisibleColOut"]);
                }
                else
                    return false;
            }
            set
            {
                ViewState["IsVisibleColOut"] = value;
            }
        }

        [System.ComponentModel.Bindable(true),
       System.ComponentModel.Category("Data"),
       System.ComponentModel.Description("out put fg name"),
       System.ComponentModel.Localizable(true)]
        public string GridID
        {

            get
            {
                // OnClick passes this ID to Parent.FindControl and casts the result straight to
                // GridView, so the grid must be reachable from the button's parent.
                if (ViewState["GridID"] != null)
                {
                    return (ViewState["GridID"]).ToString();
                }
                else
                    return "";
            }
            set
            {
                ViewState["GridID"] = value;
            }
        }

        /// <summary>
        /// Created lazily because there is no setter: Block items declared in markup as inner
        /// property content are added to this list.
        /// </summary>
        private List<Block> _BlockList;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("代码块绑定数据及表述")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content), System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        public List<Block> BlockList
        {
            get
            {
                return _BlockList ?? (_BlockList = new List<Block>());
            }

        }

        /// <summary>
        /// The custom accessors update the delegate field without a lock. Each pass reads the
        /// current delegate, builds the combined or reduced delegate, and stores it only if the
        /// field still holds what was read. If another thread changed the field in between, the
        /// loop retries with the newer value.
        /// </summary>
        public event GetExportToExcelSourceHandler GetExportToExcelSource
        {
            add
            {
                GetExportToExcelSourceHandler previous;
                GetExportToExcelSourceHandler dtOutPut = this.dtOutPut;
                do
                {
                    previous = dtOutPut;
                    GetExportToExcelSourceHandler updated = (GetExportToExcelSourceHandler)Delegate.Combine(previous, value);
                    dtOutPut = System.Threading.Interlocked.CompareExchange<GetExportToExcelSourceHandler>(ref this.dtOutPut, updated, previous);
                }
                while (dtOutPut != previous);
            }
            remove
            {
                GetExportToExcelSourceHandler previous;
                GetExportToExcelSourceHandler dtOutPut = this.dtOutPut;
                do
                {
                    previous = dtOutPut;
                    GetExportToExcelSourceHandler updated = (GetExportToExcelSourceHandler)Delegate.Remove(previous, value);
                    dtOutPut = System.Threading.Interlocked.CompareExchange<GetExportToExcelSourceHandler>(ref this.dtOutPut, updated, previous);
                }
                while (dtOutPut != previous);
            }
        }

        /// <summary>
        /// Uses the same compare-and-retry add/remove loop as GetExportToExcelSource, for the
        /// IList-returning handler.
        /// </summary>
        public event GetExportToExcelSourceHandler3 GetExportToExcelSource3
        {
            add
            {
                GetExportToExcelSourceHandler3 previous;
                GetExportToExcelSourceHandler3 dtOutPut3 = this.dtOutPut3;
                do
                {
                    previous = dtOutPut3;
                    GetExportToExcelSourceHandler3 updated = (GetExportToExcelSourceHandler3)Delegate.Combine(previous, value);
                    dtOutPut3 = System.Threading.Interlocked.CompareExchange<GetExportToExcelSourceHandler3>(ref this.dtOutPut3, updated, previous);
                }
                while (dtOutPut3 != previous);
            }
            remove
            {
                GetExportToExcelSourceHandler3 previous;
                GetExportToExcelSourceHandler3 dtOutPut3 = this.dtOutPut3;
                do
                {
                    previous = dtOutPut3;
                    GetExportToExcelSourceHandler3 updated = (GetExportToExcelSourceHandler3)Delegate.Remove(previous, value);
                    dtOutPut3 = System.Threading.Interlocked.CompareExchange<GetExportToExcelSourceHandler3>(ref this.dtOutPut3, updated, previous);
                }
                while (dtOutPut3 != previous);
            }
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Caption, tooltip and CSS class are fixed on every render, overriding any values
            // given in markup or code.
            this.Text = "導出";
            this.ToolTip = "導出Excel文件";
            this.CssClass = "ButtonExcel";
            this.IsVisibleColOut = false;

            base.Render(writer);

        }


        protected override void OnClick(System.EventArgs e)
        {
            // Only the column definitions of this grid are read; the exported rows come from the
            // attached handler, not from what the grid currently shows.
            GridView dgSearch = (GridView)Parent.FindControl(this.GridID);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            System.IO.StringWriter stringWrite = new System.IO.StringWriter(builder);

            System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);

            System.Web.UI.Page page = new System.Web.UI.Page();

            System.Web.UI.HtmlControls.HtmlForm form = new System.Web.UI.HtmlControls.HtmlForm();

            // Create a new GridView
            GridView dg = new GridView();
            dg.AutoGenerateColumns = false;
            // A column is included if it is visible, or in every case when IsVisibleColOut is
            // true. A BoundField copies its data field, header and format string. Column types
            // other than BoundField and TemplateField are skipped.
            for (int col = 0; col < dgSearch.Columns.Count; col++)//这里靠Visible 属性控制
            {
                if (dgSearch.Columns[col].Visible || IsVisibleColOut)
                {
                    if (dgSearch.Columns[col] is System.Web.UI.WebControls.BoundField)
                    {
                        BoundField bf=(BoundField)dgSearch.Columns[col];
                        dg.Columns.Add(new BoundField() { DataField = bf.DataField, HeaderText = bf.HeaderText ,DataFormatString=bf.DataFormatString});
                    }
                    else if (dgSearch.Columns[col] is System.Web.UI.WebControls.TemplateField)
                    {
                        // Template columns are matched by position. For example, a TemplateField
                        // at index 4 is exported only if a Block has seq "4"; it then becomes a
                        // bound column with DataField = value and HeaderText = Key. The first
                        // matching block wins, and template columns with no match are left out.
                        var blocks=from bk in BlockList.AsEnumerable()
                                    where bk.seq==col.ToString()
                                    select bk;
                        if (blocks.Count() > 0)
                        {
                            dg.Columns.Add(new BoundField() { DataField = blocks.First().value, HeaderText = blocks.First().Key });
                        }
                    }
                }
            }
            // The DataTable handler is used whenever one is attached; the IList handler is called
            // only otherwise.
            if (this.dtOutPut != null)
            {
                DataTable dt = this.dtOutPut();
                dg.DataSource = dt;
                dg.DataBind();
            }
            else
            {
                IList st = this.dtOutPut3();
                dg.DataSource = st;
                dg.DataBind();
            }
            //设置样式
            dg.EnableViewState = false;
            // The "@" number format asks Excel to treat the cells as text, so values such as codes
            // with leading zeros are not turned into numbers.
            dg.Attributes.Add("style", "vnd.ms-excel.numberformat:@");

            page.EnableEventValidation = false;

            page.DesignerInitialize();

            page.Controls.Add(form);

            form.Controls.Add(dg);

            // Rendering inside a standalone Page and HtmlForm gives the GridView the server form
            // it needs to render, and the markup is written into builder.
            page.RenderControl(htmlWrite);

            Parent.Page.Response.Clear();

            Parent.Page.Response.Buffer = true;

            Parent.Page.Response.ContentType = "application/vnd.ms-excel";

            // ExcelName is URL-encoded as UTF-8 so that non-ASCII names survive in the header;
            // ".xls" is always appended.
            Parent.Page.Response.AddHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(ExcelName, System.Text.Encoding.UTF8) + ".xls");

            Parent.Page.Response.Charset = "UTF-16";

            Parent.Page.Response.ContentEncoding = System.Text.Encoding.Unicode;

            // Bytes FF FE are the UTF-16 little-endian byte order mark, matching the
            // Encoding.Unicode set above, so the text that follows is read as UTF-16.
            byte[] PreAmble = new byte[] { 255, 254 };

            Parent.Page.Response.BinaryWrite(PreAmble);

            Parent.Page.Response.Write(builder.ToString());

            // Ends the response, so the page's normal output is not appended after the exported
            // markup.
            Parent.Page.Response.End();
        }

    }

    /// <summary>
    /// Maps one template column to an export column: seq is the column's zero-based index as text,
    /// value is the data field name, and Key is the header text.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public   class Block
    {
        public string Key { set; get; }
        public string value { set; get; }
        public string seq { set; get; }
    }

}
