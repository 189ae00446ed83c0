using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.domain.servicoquestionario;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.questionarioaplicado
{
	/// <summary>
	/// Contract for applied questionnaires: answers tied to a service visit, partner, location,
	/// property link or plot. In the insert, only the questionnaire id and the visit date are
	/// required; every other link is nullable.
	/// </summary>
	public interface IQuestionarioAplicadoRepository : IRepository<Domain.questionarioaplicado.QuestionarioAplicado>
	{
        /// <returns>
        /// Deletar questionario aplicado
        /// </returns>
        /// <param name='idQuestionarioAplicado'>
        /// O id do questionario aplicado
        /// </param>
        bool deleteQuestionarioAplicado(long idQuestionarioAplicado);

        /// <returns>
        /// Inserir um questionario aplicado
        /// </returns>
        /// <param name='idQuestionario'>
        /// O Id do questionario
        /// </param>
        /// <param name='idQuestionarioUsuario'>
        /// O id do questionario do usuario
        /// </param>
        /// <param name='idAtendimento'>
        /// O id do atendimento
        /// </param>
        /// <param name='idLocal'>
        /// O id do local
        /// </param>
        /// <param name='idVinculoImobiliario'>
        /// O id do vinculo imobiliario
        /// </param>
        /// <param name='idQuestionarioParceiro'>
        /// O id do questionario parceiro
        /// </param>
        /// <param name='dataAtendimento'>
        /// A data do atendimento
        /// </param>
        /// <param name='idTalhao'>
        /// The identifier talhao.
        /// </param>
        long? insertQuestionarioAplicado(long idQuestionario, long? idQuestionarioUsuario, long? idAtendimento, long? idLocal,
                                         long? idVinculoImobiliario, long? idQuestionarioParceiro,
                                         DateTime dataAtendimento, long? idTalhao);

        /// <returns>
        /// Retornar as questionarios aplicados pela PK.
        /// </returns>
        /// <param name='idQuestionarioAplicado'>
        /// O id do questionario aplicado
        /// </param>
        QuestionarioAplicado findQuestionarioAplicado(long idQuestionarioAplicado);

        /// <returns>
        /// Retorna os questionarios aplicados de um usuario.
        /// </returns>
        List<QuestionarioAplicado> findQuestionarioAplicado();

        /// <returns>
        /// Retorna os questionários aplicados do parceiro em uma data
        /// </returns>
        /// <param name='idParceiro'>
        /// O id do parceiro
        /// </param>
        /// <param name='dataAtendimento'>
        /// A data do atendimento
        /// </param>
        /// <param name='idAtendimento'>
        /// Id do atendimento.
        /// </param>
        List<QuestionarioAplicado> findQuestionarios(long idParceiro, DateTime dataAtendimento, string[] idSafras, long idAtendimento = -1);

        /// <returns>
        /// Retorna os questionários pendentes de um parceiro.
        /// </returns>
        /// <param name='idParceiro'>
        /// O id do parceiro
        /// </param>
        /// <param name='idUsuario'>
        /// O id do usuário.
        /// </param>
        /// <param name='dataAtendimento'>
        /// A data do atendimento.
        /// </param>
        /// <param name='idAtendimento'>
        /// Id do atendimento.
        /// </param>
        List<QuestionarioAplicado> findQuestionarioPendenteDoParceiro(long idParceiro, long idUsuario, DateTime dataAtendimento, string[] idSafras, long idAtendimento = -1);

        /// <returns>
        /// Mostra o questionário a ser impresso.
        /// </returns>
        /// <param name='idUsuario'>
        /// O id do usuário.
        /// </param>
        /// <param name='idParceiro'>
        /// O id do parceiro.
        /// </param>
        /// <param name='idQuestionario'>
        /// O id do questionário.
        /// </param>
        /// <param name='idPropriedade'>
        /// O id da propriedade.
        /// </param>
        /// <param name='idLocal'>
        /// O id do local.
        /// </param>
        /// <param name="DataAtendimento">
        /// A data do atendimento.
        /// </param>
        QuestionarioAplicado findQuestionariosDoUsuario(long idUsuario, long idParceiro, long idQuestionario, long? idPropriedade, long? idLocal, DateTime DataAtendimento, string[] idSafras = null);

        /// <returns>
        /// Retorna os questionários vinculados a serviços.
        /// </returns>
        /// <param name='idsServicos'>
        /// Os Ids dos serviços.
        /// </param>
        List<ServicoQuestionario> findQuestionariosPorServicos(string idsServicos);

        /// <returns>
        /// Verificar se o questionario vinculado ao servico.
        /// </returns>
        /// <param name='idquestionario'>
        /// O id do questionario
        /// </param>
        /// <param name='idservico'>
        /// O id do servico.
        /// </param>
        bool QuestionarioVinculoServico(long idquestionario, long idservico);

        /// <returns>
        /// Retorna se já existe um vinculo do questionario aplicado com serviço
        /// </returns>
        /// <param name='idQuestionarioAplicado'>
        /// O id do questionario aplicado.
        /// </param>
        bool QuestionarioAplicadoTemVinculoComServico(long idQuestionarioAplicado);
    }
}
