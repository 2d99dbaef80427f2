namespace GallaVik.Model
{
    /// <summary>
    /// Body for an admin's delete: the plain message ids, the enterprise message ids and the
    /// division (or resident) they belong to.
    /// </summary>
    public class DeleteMessagesRequest<TMessageIds, TEnterpriseMessageIds, TDivisionId>
    {
        public DeleteMessagesRequest(TMessageIds messageIds, TEnterpriseMessageIds enterpriseMessageIds, TDivisionId divisionId)
        {
            MessageIds = messageIds;
            EnterpriseMessageIds = enterpriseMessageIds;
            DivisionId = divisionId;
        }

        public TMessageIds MessageIds { get; set; }
        public TEnterpriseMessageIds EnterpriseMessageIds { get; set; }
        public TDivisionId DivisionId { get; set; }
    }
}
