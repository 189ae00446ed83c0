/*
 * Pairs a service description with a nullable decimal count.
 */
using SQLite;


namespace com.pelnedex.crm.domain.servicoatendimentocount
{
    public class ServicoAtendimentoCount
    {
        public decimal? quantidade { get; set; }

        public string servico_descricao { get; set; }


    }
}
