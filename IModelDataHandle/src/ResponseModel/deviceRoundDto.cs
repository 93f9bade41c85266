/*
 * InspectionRecord list with integer totals for days, exceptions, exceptions over the last seven
 * days, and a paginated value.
 */
using System.Collections.Generic;

namespace IModelDataHandle.ResponseModel
{
    public class deviceRoundDto
    {
        public List<InspectionRecord> data;
        public int totalDays;
        public int totalExceptionNum;
        public int lastSevenDayExceptionNum;
        public int paginated;
    }
}
