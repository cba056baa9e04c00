using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using RennoMex.Language;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.AlsaRa;
using RennoMex.Data.RootInfo;

namespace RennoMex.TellaRia
{
    public partial class RootInfoForm : MdiChild
    {
        #region constructor
        public RootInfoForm(TableInfo OriginalTableInfo, RennoMex.Data.DataBase DataBase, MdiParent ParentForm)
        {
            // The constructor order matters. The root table is read before the controls exist, and
            // CreateTreeList needs both the table and selecttree, so it must come after
            // InitializeComponent.
            database = DataBase;
            originaltableinfo = OriginalTableInfo;

            // If the database cannot be reached, this closes the form and rethrows, so the
            // constructor never completes.
            ReadInfoFromDataBase();

            InitializeComponent();

            MdiChildInit(ParentForm);

            // Replaces the fixed end time from the designer so that a delete time range ends at
            // the moment the window opens.
            stopDateTime.Value = DateTime.Now;

            CreateTreeList(originaltableinfo);

            // UpdateLanguage rebuilds the tree as well, so the tree is built twice during
            // construction.
            UpdateLanguage(Sprache.LanguageType);
        }
        #endregion

        #region properties
        public SelectedTableInfo SelTblInfo
        {
            get
            {
                return selectedtableinfo;
            }
        }
        #endregion

        #region variables
        /// <summary>
        /// Stays null until the user selects a node, so SelTblInfo can return null.
        /// </summary>
        SelectedTableInfo selectedtableinfo;
        RennoMex.Data.DataBase database;
        TableInfo originaltableinfo;
        DataTable roottable;
        #endregion

        #region Private Methods
        #region TreeList
        /// <summary>
        /// Nodes are looked up by Name, which holds the enum or id text. They are never looked up
        /// by Text, which holds the translated or descriptive caption.
        /// </summary>
        private static TreeNode GetDeviceNode(TreeView tree, RennoMex.CommonLib.DeviceTypeEnum Device)
        {            
            String str = Device.ToString();
            foreach (TreeNode DeviceNode in tree.Nodes)
            {
                if (DeviceNode.Name == str)
                {
                    return DeviceNode;
                }
            }
            return null;
        }
        /// <summary>
        /// The key is formatted with the current culture. UniqueIdParse reads it back with the same
        /// culture, so both sides must stay in step.
        /// </summary>
        private static TreeNode GetDeviceIdNode(TreeNode DeviceNode, uint DeviceId)
        {
            String str = DeviceId.ToString(CultureInfo.CurrentCulture);
            foreach (TreeNode IdNode in DeviceNode.Nodes)
            {
                if (IdNode.Name == str)
                {
                    return IdNode;
                }
            }
            return null;
        }
        private static TreeNode GetParameterNode(TreeNode DeviceNode, DatenTypeEnum ParameterType)
        {
            String str = ParameterType.ToString();
            foreach (TreeNode ParameterNode in DeviceNode.Nodes)
            {
                if (ParameterNode.Name == str)
                {
                    return ParameterNode;
                }
            }
            return null;
        }
        private static TreeNode GetParameterSubNode(TreeNode DeviceNode, ParameterGroupEnum ParameterSubType)
        {
            String str = ParameterSubType.ToString();
            foreach (TreeNode SubNode in DeviceNode.Nodes)
            {
                if (SubNode.Name == str)
                {
                    return SubNode;
                }
            }
            return null;
        }
        private static TreeNode CreateDeviceNode(TreeView tree, DeviceTypeEnum Device)
        {
            TreeNode DeviceNode = new TreeNode(Device.ToString());
            DeviceNode.Name = Device.ToString();
            DeviceNode.Tag = "DEV";
            // The image index is shifted by one from the device enum value. This keeps the image
            // list order tied to the DeviceTypeEnum order.
            DeviceNode.ImageIndex = 1 + (int)Device;
            DeviceNode.SelectedImageIndex = 1 + (int)Device;
            tree.Nodes.Add(DeviceNode);
            return DeviceNode;
        }
        private static TreeNode CreateDeviceIdNode(TreeNode DeviceNode, uint DeviceId, String Description, DeviceTypeEnum Device)
        {
            String str;
            if(!String.IsNullOrEmpty(Description))
            {
                str = Description;
            }
            else
            {
                str = DeviceId.ToString(CultureInfo.CurrentCulture);
            }
            TreeNode IdNode = new TreeNode(str);
            // Name always keeps the numeric id, even when Text shows the description.
            // GetTableInfoFromTree parses the id back from Name.
            IdNode.Name = DeviceId.ToString(CultureInfo.CurrentCulture);
            IdNode.Tag = "ID";
            IdNode.ImageIndex = 1 + (int)Device;
            IdNode.SelectedImageIndex = 1 + (int)Device;
            DeviceNode.Nodes.Add(IdNode);
            return IdNode;
        }
        /// <summary>
        /// Any value without a case here is shown as "Error" and does not throw.
        /// </summary>
        public static String GetParamTypeString(DatenTypeEnum parameterType)
        {
            switch (parameterType)
            {
                default:
                    return "Error";
                case DatenTypeEnum.Nothing:
                    return "---";
                case DatenTypeEnum.Startup:
                    return Sprache.GetWord(LanguageIds.Parameters); ;
                case DatenTypeEnum.Saved:
                    return Sprache.GetWord(LanguageIds.Measurement);
                case DatenTypeEnum.LoggerData:
                    return Sprache.GetWord(LanguageIds.DataLogger);
            }
        }
        private static TreeNode CreateParameterNode(TreeNode DeviceNode, DatenTypeEnum ParameterType)
        {
            String str = GetParamTypeString(ParameterType);
            TreeNode ParameterNode = new TreeNode(str);
            ParameterNode.Name = ParameterType.ToString();
            ParameterNode.Tag = "PAR";
            ParameterNode.ImageIndex = 0;
            ParameterNode.SelectedImageIndex = 0;
            DeviceNode.Nodes.Add(ParameterNode);
            return ParameterNode;
        }
        /// <summary>
        /// As with GetParamTypeString, an unlisted group is shown as "Error".
        /// </summary>
        public static String GetParamGroupString(ParameterGroupEnum parameterGroup)
        {
            switch (parameterGroup)
            {
                default:
                    return "Error";
                case ParameterGroupEnum.Nothing:
                    return "---";
                case ParameterGroupEnum.Cooling1:
                    return Sprache.GetWord(LanguageIds.Freezer) + " t1";
                case ParameterGroupEnum.Cooling2:
                    return Sprache.GetWord(LanguageIds.Freezer) + " t2";
                case ParameterGroupEnum.Cpu:
                    return Sprache.GetWord(LanguageIds.Cpu);
                case ParameterGroupEnum.Incubation:
                    return Sprache.GetWord(LanguageIds.Air);
                case ParameterGroupEnum.CPT:
                    return Sprache.GetWord(LanguageIds.Centrifuge);
                case ParameterGroupEnum.Humidity:
                    return Sprache.GetWord(LanguageIds.Humidity);
                case ParameterGroupEnum.Vacuum:
                    return Sprache.GetWord(LanguageIds.Vacuum);
                case ParameterGroupEnum.CO2:
                    return Sprache.GetWord(LanguageIds.co2);
            }
        }
        private static TreeNode CreateParameterSubNode(TreeNode ParameterNode, ParameterGroupEnum ParameterSubType)
        {
            String str = GetParamGroupString(ParameterSubType);
            TreeNode ParameterSubNode = new TreeNode(str);
            ParameterSubNode.Name = ParameterSubType.ToString();
            ParameterSubNode.Tag = "SUB";
            ParameterSubNode.ImageIndex = 0;
            ParameterSubNode.SelectedImageIndex = 0;
            ParameterNode.Nodes.Add(ParameterSubNode);
            return ParameterSubNode;
        }
        private static TreeNode CreateTextNode(TreeNode ParentNode, String Name)
        {
            TreeNode TextNode = new TreeNode(Name);
            TextNode.Tag = "TXT";
            System.Drawing.Font Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            TextNode.NodeFont = Font;
            TextNode.ImageIndex = 1;
            TextNode.SelectedImageIndex = 1;
            ParentNode.Nodes.Add(TextNode);
            return TextNode;
        }
        /// <summary>
        /// This builds a four-level tree: device, id, data kind, parameter group. Each row of
        /// roottable adds only the levels that are missing. A filter field left at Nothing or 0 in
        /// Settings lets every value through. A set field means only rows that match it can create
        /// a new node at that level. A row filtered out at one level adds nothing below that level.
        /// </summary>
        public void CreateTreeList(TableInfo Settings)
        {
            TreeView tree = selecttree;
            TreeNode DeviceNode;
            TreeNode DeviceIdNode;
            TreeNode ParameterNode;
            TreeNode ParameterSubNode;
            // One TableInfo is refilled for every row. It is not kept after the loop, so reusing
            // it is enough.
            TableInfo child = new TableInfo();
            // The tree is cleared first so that a rebuild after a language change or a delete
            // starts empty. Without this, nodes would be duplicated.
            tree.Nodes.Clear();
            int count = 0;
            foreach (DataRow row in roottable.Rows)
            {
                child.GetInfoFromRow(row);
                DeviceNode = GetDeviceNode(tree, child.DeviceType);
                count++;
                if (DeviceNode == null)
                {
                    if (Settings.DeviceType == DeviceTypeEnum.Nothing ||
                        Settings.DeviceType == child.DeviceType)
                    {
                        DeviceNode = CreateDeviceNode(selecttree, child.DeviceType);
                    }
                }
                if (DeviceNode != null)
                {
                    DeviceIdNode = GetDeviceIdNode(DeviceNode, child.Identification);
                    if (DeviceIdNode == null)
                    {
                        if (Settings.Identification == 0 ||
                            Settings.Identification == child.Identification)
                        {
                            DeviceIdNode = CreateDeviceIdNode(DeviceNode, child.Identification, child.DeviceDescription, child.DeviceType);
                        }
                    }
                    if (DeviceIdNode != null)
                    {
                        ParameterNode = GetParameterNode(DeviceIdNode, child.ParameterType);
                        if (ParameterNode == null)
                        {
                            if (Settings.ParameterType == DatenTypeEnum.Nothing ||
                                Settings.ParameterType == child.ParameterType)
                            {
                                ParameterNode = CreateParameterNode(DeviceIdNode, child.ParameterType);
                            }
                        }
                        if (ParameterNode != null)
                        {
                            ParameterSubNode = GetParameterSubNode(ParameterNode, child.DeviceSpecific);
                            if (ParameterSubNode == null)
                            {
                                if (Settings.DeviceSpecific == ParameterGroupEnum.Nothing ||
                                    Settings.DeviceSpecific == child.DeviceSpecific)
                                {
                                    ParameterSubNode = CreateParameterSubNode(ParameterNode, child.DeviceSpecific);
                                }
                            }
                        }
                    }
                }
            }
            tree.ExpandAll();
        }
        private static uint UniqueIdParse(String TreeNodeName)
        {
            return uint.Parse(TreeNodeName, CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// This walks from the given node up to the root. Each tagged level fills its own fields
        /// from a fixed number of ancestors, so it depends on the exact depth that CreateTreeList
        /// uses. Enum.Parse and uint.Parse throw if a Name no longer matches its enum or number. A
        /// node with no tag matches none of the branches and adds nothing.
        /// </summary>
        private static SelectedTableInfo GetTableInfoFromTree(TreeView tree, TreeNode SelectedNode)
        {
            SelectedTableInfo info = new SelectedTableInfo();
            TreeNode Parent = SelectedNode;

            do
            {
                if ((string)Parent.Tag == "DEV")
                {
                    // Ancestors visited later write the same fields again from their own Name.
                    // Those values are equal, so the order of the writes does not matter.
                    info.DeviceType = (DeviceTypeEnum)Enum.Parse(typeof(DeviceTypeEnum), Parent.Name, true);
                }
                else if ((string)Parent.Tag == "ID")
                {
                    info.Identification = UniqueIdParse(Parent.Name);
                    info.DeviceType = (DeviceTypeEnum)Enum.Parse(typeof(DeviceTypeEnum), Parent.Parent.Name, true);

                }
                else if ((string)Parent.Tag == "PAR")
                {
                    info.ParameterType = (DatenTypeEnum)Enum.Parse(typeof(DatenTypeEnum), Parent.Name, true);
                    info.Identification = UniqueIdParse(Parent.Parent.Name);
                    info.DeviceType = (DeviceTypeEnum)Enum.Parse(typeof(DeviceTypeEnum), Parent.Parent.Parent.Name, true);

                }
                else if ((string)Parent.Tag == "SUB")
                {
                    info.DeviceSpecific = (ParameterGroupEnum)Enum.Parse(typeof(ParameterGroupEnum), Parent.Name, true);
                    info.ParameterType = (DatenTypeEnum)Enum.Parse(typeof(DatenTypeEnum), Parent.Parent.Name, true);
                    info.Identification = UniqueIdParse(Parent.Parent.Parent.Name);
                    info.DeviceType = (DeviceTypeEnum)Enum.Parse(typeof(DeviceTypeEnum), Parent.Parent.Parent.Parent.Name, true);
                }
                else if ((string)Parent.Tag == "TXT")
                {
                    info.Name = Parent.Text;
                }
                Parent = Parent.Parent;
            }
            while (Parent != null);

            return info;
        }
        #endregion

        #region OverWrites
        public override string DetermineWindowTitle()
        {
            return Sprache.GetWord(LanguageIds.Selected);
        }
        public override void UpdateLanguage(LanguageType languageType)
        {
            if(!Sprache.IsValid)
            {
                return;
            }
            strStartTime.Text = Sprache.GetWord(LanguageIds.StartTime);
            strStopTime.Text = Sprache.GetWord(LanguageIds.EndTime);
            strTables.Text = Sprache.GetWord(LanguageIds.Tables);
            strTables2.Text = Sprache.GetWord(LanguageIds.Tables);
            strTimeSpan.Text = Sprache.GetWord(LanguageIds.TimeSpan);
            ok.Text = Sprache.GetWord(LanguageIds.OK);
            ChoiceGroup.Text = Sprache.GetWord(LanguageIds.Choice);
            cmDelete.Text = Sprache.GetWord(LanguageIds.WORD_DELETE);
            cmDeleteTables.Text = Sprache.GetWord(LanguageIds.WORD_DELETE);
            CreateTreeList(originaltableinfo);
        }
        #endregion

        #region DataBase
        private void ReadInfoFromDataBase()
        {
            try
            {
                database.RootInfo.InitRootConnection (database.DataBaseSettings);
                roottable = database.RootInfo.ReadRootTable (originaltableinfo);
            }
            catch
            {
                Close();
                throw;
            }
        }
        /// <summary>
        /// Children are handled before the node itself, so every checked parameter-group node in
        /// the subtree is processed. Only "SUB" nodes cause a database action. A checked device or
        /// id node does nothing by itself. It only takes effect through the check it passed down to
        /// its descendants.
        /// </summary>
        private void DeleteSelectedNode(TreeView tree,TreeNode Node, bool DropTable)
        {
            foreach(TreeNode child in Node.Nodes)
            {
                DeleteSelectedNode(tree,child, DropTable);
            }
            if(Node.Tag.ToString() != "SUB")
            {
                return;
            }
            if (!Node.Checked)
            {
                return;
            }
            SelectedTableInfo tableInfo = GetTableInfoFromTree(tree, Node);               
            TableInfo action = tableInfo;
            // Every checked group first acts on the "LoggerData" table for that device, id and
            // group, whatever data kind the tree path held.
            action.Name = "LoggerData";
            WhereClause whereClause = new RennoMex.Data.WhereClause();
            // The time range from the date pickers is used only by DeleteTable. DropTable ignores
            // whereClause.
            whereClause.StartTime = startDateTime.Value;
            whereClause.EndTime = stopDateTime.Value;
            whereClause.ProviderType = database.ProviderType;
            action.ParameterType = RennoMex.Data.DatenTypeEnum.LoggerData;
            if (DropTable)
            {
                database.DropTable(action);
            }
            else
            {
                database.DeleteTable(action, ref whereClause);
            }
            // The same action is then repeated for the Startup parameter table, but only for the
            // device and group combinations listed below. For Incubator, a group not in this list
            // gets no second action.
            action.ParameterType = RennoMex.Data.DatenTypeEnum.Startup;
            Boolean Succeeded = false;
            switch (action.DeviceType)
            {
                case RennoMex.CommonLib.DeviceTypeEnum.Incubator:
                    switch (action.DeviceSpecific)
                    {
                        case RennoMex.Data.ParameterGroupEnum.Cooling1:
                        case RennoMex.Data.ParameterGroupEnum.Cooling2:
                        case RennoMex.Data.ParameterGroupEnum.CPT:
                        case RennoMex.Data.ParameterGroupEnum.Cpu:
                        case RennoMex.Data.ParameterGroupEnum.Humidity:
                        case RennoMex.Data.ParameterGroupEnum.CO2:
                        case RennoMex.Data.ParameterGroupEnum.Incubation:
                            Succeeded = true;
                            break;
                    }
                    break;
                case RennoMex.CommonLib.DeviceTypeEnum.T600Loader:
                    Succeeded = true;
                    break;
            }
            if(Succeeded)
            {
                if (DropTable)
                {
                    database.DropTable(action);
                }
                else
                {
                    database.DeleteTable(action, ref whereClause);
                }
            }
        }
        private void UpdateTables()
        {
            CreateTreeList(originaltableinfo);
        }
        #endregion
        #endregion

        #region Events
        #region Button
        private void ok_Click(object sender, EventArgs e)
        {
            Close();
        }
	    #endregion

        #region Tree
        private void selecttree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            selectedtableinfo = RootInfoForm.GetTableInfoFromTree (selecttree, e.Node);
        }
        /// <summary>
        /// Setting Checked on a child raises AfterCheck for that child. This makes the change
        /// cascade down through all descendants, not just the direct children.
        /// </summary>
        private void selecttree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            foreach (TreeNode child in e.Node.Nodes)
            {
                child.Checked = e.Node.Checked;
            }
        }
        #endregion
        #region Form
        private void RootInfoForm_Load(object sender, EventArgs e)
        {
        }
        private void button1_Click(object sender, EventArgs e)
        {
            TableInfo info = new TableInfo();
            info.Name = "LoggerData";
            info.EveryThing = true;
            database.DropTable(info);
            UpdateTables();
        }
        private void cmDelete_Click(object sender, EventArgs e)
        {
            foreach (TreeNode DeviceNode in selecttree.Nodes)
            {
                DeleteSelectedNode(selecttree, DeviceNode, false);
            }
        }
        /// <summary>
        /// The wait cursor is reset both in the catch and after the try. An exception therefore
        /// does not leave the busy cursor showing before it is rethrown.
        /// </summary>
        private void cmDeleteTables_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                foreach (TreeNode DeviceNode in selecttree.Nodes)
                {
                    DeleteSelectedNode(selecttree, DeviceNode, true);
                }
                // The connection is reopened and the root table read again before the rebuild.
                // Without this, the tree would still list the tables that were just dropped.
                database.RootInfo.InitRootConnection(database.DataBaseSettings);
                roottable = database.RootInfo.ReadRootTable(originaltableinfo);
                CreateTreeList(originaltableinfo);
            }
            catch
            {
                Cursor = Cursors.Default;
                throw;
            }
            Cursor = Cursors.Default;
        }

        private void strStartTime_Click(object sender, EventArgs e)
        {
            
        }
        #endregion
        #endregion

    }
}
