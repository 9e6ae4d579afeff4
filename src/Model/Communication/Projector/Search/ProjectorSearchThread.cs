/*
 * Runs a projector search on BaseThread's machinery by handing it a new ProjectorSearchObject as
 * its thread object. Search parameters are passed straight through to that object; the private
 * property casts ThreadObject back to that type.
 */
using GaldaLix.Model.Common;

namespace GaldaLix.Model.Communication.Projector.Search
{
    class ProjectorSearchThread : BaseThread
    {
        private ProjectorSearchObject ProjectorSearchObject { get { return (ProjectorSearchObject)ThreadObject; } }

        // コンスラクタ
        public ProjectorSearchThread() : base(new ProjectorSearchObject())
        {
        }
        // デコンスラクタ
        ~ProjectorSearchThread()
        {
        }

        public void SetProjectorSearchParam(SearchParam param)
        {
            ProjectorSearchObject.SetProjectorSearchParam(param);
        }
    }
}
