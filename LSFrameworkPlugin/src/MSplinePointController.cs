/*
 * Holds the editor's table of spline points under the name "Spline Points" and the folder
 * "Splines", with one shared instance through which points add and remove themselves. Saving and
 * root lookup are handed to MSplineTool; a point's root is found through its parent spline's GUID.
 */
using BelraLor;
using AlnoTix;

namespace DortaLor
{
    public class MSplinePointController : EntityController
    {
        public static readonly MSplinePointController Instance = new MSplinePointController();
        public MSplinePointController()
        {
            // If setting the names throws, the finally block disposes the half-built controller
            // before the exception travels on.
            bool createdSuccesfully = false;
            try
            {
                Name = "Spline Points";
                ObjectFolderName = "Splines";
                createdSuccesfully = true;
            }
            finally
            {
                if (!createdSuccesfully)
                {
                    Dispose(true);
                }
            }
        }

        public override bool HasLocals => true;

        public override void DoInit()
        {
            
        }

        public override void DoLoad()
        {
            
        }

        public override bool DoSave(Path fileName)
        {
            return MSplineTool.Instance.DoSave(fileName);
        }

        public override bool Save(System.Collections.Generic.List<Path> filesToSave, eSaveMode saveMode, bool refreshStatus)
        {
            return MSplineTool.Instance.Save(filesToSave, saveMode, refreshStatus);
        }

        public override System.Guid GetRootFromEntity(System.Guid guid)
        {
            Entity e = null;
            // An unknown GUID gives Guid.Empty; a found entity is cast to MSplinePoint without a
            // type check.
            if (Objects.TryGetValue(guid, out e))
            {
                System.Guid parentGuid = ((MSplinePoint)e).GetParentGUID();
                return MSplineTool.Instance.GetRootFromEntity(parentGuid);
            }
            return System.Guid.Empty;
        }

        public void Remove(MSplinePoint entity)
        {
            // Removing a point that is not registered does nothing.
            if (Objects.ContainsKey(entity.GUID))
            {
                Objects.Remove(entity.GUID);
            }
        }

        public void Add(MSplinePoint entity)
        {
            AddObject(entity, false);
        }
    }
}
