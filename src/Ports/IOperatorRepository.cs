/*
 * Port for operators: list all, fetch one by integer id, and update a batch.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.Ports;
public interface IOperatorRepository
{
    Task<IEnumerable<Operator>> GetOperators();
    Task<Operator> GetById(int operatorId);
    Task Update(IEnumerable<Operator> operators);
}
