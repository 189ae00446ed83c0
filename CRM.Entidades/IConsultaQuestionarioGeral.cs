using CRM.Entidades.container;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Entidades
{
    /// <summary>
    /// The questionnaire listing: the questionnaires the user can answer and those already
    /// applied, of one kind (every kind when none) and, when given, of one partner.
    /// </summary>
    public interface IConsultaQuestionarioGeral
    {
        Task<List<ConsultaQuestionarioGeral>> ConsultaQuestionariosGerais(FiltroQuestionarioGeralTipoQuestionario? TipoQuestionario, long? IDParceiro);
    }
}
