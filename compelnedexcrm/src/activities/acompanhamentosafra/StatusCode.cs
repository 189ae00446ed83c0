namespace com.pelnedex.crm.activities.acompanhamentosafra
{
    /// <summary>
    /// Request codes the crop-monitoring screens start their child screens with and check on return.
    /// </summary>
    public enum StatusCode
    {
        INSERIR = 1,
        ATUALIZAR = 2
    }
}
