/*
 * Holds only string properties describing one command, a task and pallet moved from one location
 * to another, with no logic or validation.
 */
namespace EvveNex.ExternalService.Model
{
    public class SendCommandBO
    {
        public string lineId { get; set; }

        public string taskNo { get; set; }

        public string palletNo { get; set; }

        public string bussinessType { get; set; }

        public string locationFrom { get; set; }

        public string locationTo { get; set; }

        public string deliveryTime { get; set; }

    }
}
