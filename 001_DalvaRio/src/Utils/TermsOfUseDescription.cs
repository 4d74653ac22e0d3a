/*
 * Supplies the terms-of-use text as one static Portuguese string, built by joining its numbered
 * clauses when the type is first used.
 */
namespace DalvaRio.Utils
{
    /// <summary>
    /// The terms-of-use text shown on the terms page before the user agrees.
    /// </summary>
    public static class TermsOfUseDescription
    {
        /// <summary>
        /// The property has a public setter, so any code can replace the text at run time; clauses
        /// are separated by "\n\n" so that a label shows a blank line between them.
        /// </summary>
        public static string Description { get; set; } =
            "Termos de Uso\n\n" +
            "1. Este aplicativo permite registrar e consultar informações da sua saúde, agendar serviços e guardar documentos.\n\n" +
            "2. Os dados informados são de sua responsabilidade e devem ser verdadeiros e atualizados.\n\n" +
            "3. Suas informações pessoais são usadas apenas para prestar os serviços do aplicativo e não são compartilhadas sem a sua autorização, salvo por exigência legal.\n\n" +
            "4. O aplicativo não substitui a consulta com um profissional de saúde. Em caso de emergência, procure atendimento imediato.\n\n" +
            "5. Você pode deixar de usar o aplicativo a qualquer momento e pedir a exclusão da sua conta.\n\n" +
            "6. Estes termos podem ser atualizados; a versão em vigor é sempre a apresentada nesta tela.\n\n" +
            "Ao continuar, você declara que leu e concorda com estes termos.";
    }
}
