/*
 * Composite web control that renders a hyperlink wrapping an optional image. Each property setter
 * writes both to the matching child control and to this control's view state. CreateChildControls
 * copies the view-state values back into the children where they are still at their defaults, then
 * nests the image in the link. OnPreRender and Render both rebuild the link's children so the
 * image is included only when it has an ImageUrl, and Render writes the link alone.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DORLERO.Web.UI.WebControls
{
    /// <summary>
    /// 图片超级连接控件
    /// </summary>
    public class ImageHyperLink : WebControl, INamingContainer
    {
        /// <summary>
        /// 图片控件
        /// </summary>
        private Image image = new Image();

        /// <summary>
        /// 超级连接
        /// </summary>
        private HyperLink hyperLink = new HyperLink();

        /// <summary>
        /// Each setter stores the value on the child control and, through the chained assignment,
        /// the same value in view state, where CreateChildControls can recover it after a postback.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return image.ImageUrl;
            }
            set
            {
                this.ViewState["ImageUrl"] = image.ImageUrl = value;
            }
        }
        public string NavigateUrl
        {
            get
            {
                return this.hyperLink.NavigateUrl;
            }
            set
            {
                this.ViewState["NavigateUrl"] = this.hyperLink.NavigateUrl = value;
            }
        }
        public string Text
        {
            get
            {
                return this.hyperLink.Text;
            }
            set
            {
                this.ViewState["Text"] = this.hyperLink.Text = value;
            }
        }
        public string Target
        {
            get
            {
                return this.hyperLink.Target;
            }
            set
            {
                this.ViewState["Target"] = this.hyperLink.Target = value;
            }
        }
        public string AlternateText
        {
            get
            {
                return this.image.AlternateText;
            }
            set
            {
                this.ViewState["AlternateText"] = this.image.AlternateText = value;
            }
        }
        public ImageAlign ImageAlign
        {
            get
            {
                return this.image.ImageAlign;
            }
            set
            {
                this.ViewState["ImageAlign"] = this.image.ImageAlign = value;
            }
        }
        public Unit ImageHeight
        {
            get
            {
                return this.image.Height;
            }
            set
            {
                this.ViewState["ImageHeight"] = this.image.Height = value;
            }
        }
        public Unit ImageWidth
        {
            get
            {
                return this.image.Width;
            }
            set
            {
                this.ViewState["ImageWidth"] = this.image.Width = value;
            }
        }
        
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            // Clearing first keeps a repeated call from adding the link a second time.
            this.Controls.Clear();
            // A view-state value is copied back only while the child still holds its default
            // (Unit.Empty, NotSet or an empty string), so a value already set on the child in this
            // request wins.
            if (this.ViewState["ImageWidth"] != null && this.image.Width == Unit.Empty)
            {
                this.image.Width = (Unit)this.ViewState["ImageWidth"];
            }
            if (this.ViewState["ImageHeight"] != null && this.image.Height == Unit.Empty)
            {
                this.image.Height = (Unit)this.ViewState["ImageHeight"];
            }
            if (this.ViewState["ImageAlign"] != null && this.image.ImageAlign == ImageAlign.NotSet)
            {
                this.image.ImageAlign = (ImageAlign)this.ViewState["ImageAlign"];
            }
            if (this.ViewState["AlternateText"] != null && this.image.AlternateText == "")
            {
                this.image.AlternateText = (string)this.ViewState["AlternateText"];
            }
            if (this.ViewState["Target"] != null && this.hyperLink.Target == "")
            {
                this.hyperLink.Target = (string)this.ViewState["Target"];
            }
            if (this.ViewState["Text"] != null && this.hyperLink.Text == "")
            {
                this.hyperLink.Text = (string)this.ViewState["Text"];
            }
            if (this.ViewState["NavigateUrl"] != null && this.hyperLink.NavigateUrl == "")
            {
                this.hyperLink.NavigateUrl = (string)this.ViewState["NavigateUrl"];
            }
            if (this.ViewState["ImageUrl"] != null && this.image.ImageUrl == "")
            {
                this.image.ImageUrl = (string)this.ViewState["ImageUrl"];
            }
            hyperLink.Controls.Add(image);
            this.Controls.Add(this.hyperLink);
        }
        
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The link's children are rebuilt so the image is included only when ImageUrl is
            // non-empty; otherwise the link renders text only.
            hyperLink.Controls.Clear();

            image.Visible = !string.IsNullOrEmpty(image.ImageUrl);

            if (image.Visible)
               hyperLink.Controls.Add(image);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // This repeats the rebuild from OnPreRender, so a change to ImageUrl after that stage
            // still decides whether the image shows.
            hyperLink.Controls.Clear();

            image.Visible = !string.IsNullOrEmpty(image.ImageUrl);

            if (image.Visible)
                hyperLink.Controls.Add(image);

            // Only the hyperlink is rendered, so no tag for this WebControl itself is written and
            // its own style attributes do not appear.
            hyperLink.RenderControl(writer);
        }
    }
}
