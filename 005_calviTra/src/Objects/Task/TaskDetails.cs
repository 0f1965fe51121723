/*
 * Fetches a task through the task service, wraps it, and converts it to a KeiObject with entity
 * "taak" through the base FromService.
 */
using _calviTra.Kei.TaakService;
using _selraLio.General;


namespace _calviTra.Objects.Task
{
    public class TaskDetails : KeiServiceDictionary<TaakDetail>
    {
        public TaskDetails(TaakDetail taakDetail)
        {
            Original = taakDetail;
        }

        public static KeiObject GetTaskDetails(string id, int pkioId, string tracePath, string serviceId = "")
        {

            // The id is used both to fetch the task and as the identification stored in the
            // resulting data.
            var td = new TaskDetails(Services.TaskService.GetService( serviceId, tracePath).GetTask(id, "_")).FromService("taak", pkioId, id, serviceId);

            td.Identificatie = id;

            return td;


        }
    }
}
