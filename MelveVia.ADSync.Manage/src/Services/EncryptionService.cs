namespace MelveVia.ADSync.Manage.Services
{
    using AutoMapper;
    using MelveVia.ADSync.Manage.Models.Conversion;

    /// <summary>
    /// Class provides an interface to automapper for encrypt/decrypt conversions
    /// </summary>
    internal class EncryptionService : IEncryptionService
    {
        private readonly IMapper mapper;

        /// <summary>
        /// Instantiates new classs instance of <see cref="EncryptionService"/>
        /// </summary>
        public EncryptionService(
            IMapper mapper)
        {
            this.mapper = mapper;
        }

        /// <summary>
        /// Encrypts a value using automapper
        /// </summary>
        /// <typeparam name="T">The type definition under test</typeparam>
        /// <param name="context">The conversion context</param>
        public GenericConversionResult<T> Encrypt<T>(EncryptConversionContext<T> context)
        {
            // Relies on a map from the encrypt context to the result type being configured;
            // AutoMapper throws at call time if it is missing.
            return this.mapper.Map<GenericConversionResult<T>>(context);
        }

        /// <summary>
        /// Decrypts a value using automapper
        /// </summary>
        /// <typeparam name="T">The type definition under test</typeparam>
        /// <param name="context">The conversion context</param>
        public GenericConversionResult<T> Decrypt<T>(DecryptConversionContext<T> context)
        {
            // Same map requirement as Encrypt, for the decrypt context type; the mapper profile
            // decides the actual transformation.
            return this.mapper.Map<GenericConversionResult<T>>(context);
        }
    }
}
