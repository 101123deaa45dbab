/*
 * Groups the recording graph and staff: Create and Delete wrap them in base setup and teardown,
 * reversing order on the way out, and Clear resets both children's content.
 */
namespace Phonics
{
    /// <summary>
    /// UIWordBookStaffRecord.
    /// </summary>
    public class UIWordBookStaffRecord : UIBase
    {
        public UIWordBookStaffRecordGraph graph;
        public UIWordBookStaffRecordStaff staff;

        public override void Create()
        {
            base.Create();
            graph.Create();
            staff.Create();
        }

        public override void Delete()
        {
            staff.Delete();
            graph.Delete();
            base.Delete();
        }

        public void Clear()
        {
            graph.Clear();
            staff.Clear();
        }
    }
}
