/*
 * Generic referential-data update: each input must expose a settable Id of type TKey, and TData is
 * contravariant.
 */
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public interface IUpdateReferentialData<in TData, TKey> where TData : IReferentialData<TKey>
{
    Task Execute(IEnumerable<TData> inputs);
}

public interface IReferentialData<TKey>
{
    TKey Id { get; set; }
}
