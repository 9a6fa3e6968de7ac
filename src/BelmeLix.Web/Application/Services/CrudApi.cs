/*
 * Adapts five delegates to ICrudApi, so a service with list, get, create, update and delete
 * methods can feed a generic editor. CreateAsync passes the model itself to the create delegate
 * and returns that same instance, relying on create to write generated keys into it.
 */
using BelmeLix.Application.Interfaces.Api;

namespace BelmeLix.Application.Services;

/// <summary>ICrudApi over the methods of a main-version service or repository.</summary>
public class CrudApi<TModel, TKey>(
    Func<Task<List<TModel>>> getAll,
    Func<TKey, Task<TModel>> getById,
    Func<TModel, Task> create,
    Func<TModel, Task> update,
    Func<TKey, Task> delete) : ICrudApi<TModel, TKey>
{
    public Task<List<TModel>> GetAllAsync() => getAll();
    public Task<TModel> GetByIdAsync(TKey id) => getById(id);

    public async Task<TResult> CreateAsync<TInput, TResult>(TInput model) where TInput : TModel where TResult : TModel
    {
        await create(model);
        // The cast throws if the instance is not a TResult.
        return (TResult)(TModel)model;
    }

    public Task UpdateAsync(TModel model) => update(model);
    public Task DeleteAsync(TKey id) => delete(id);
}
