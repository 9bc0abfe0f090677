// Stands in for LdValue and User (with its builder) of the feature flag client SDK
// (LaunchDarkly.Sdk namespace): a flag value and the user that flags are evaluated for.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace LaunchDarkly.Sdk
{
    /// <summary>A JSON value: null, a boolean, a number, a string, or parsed JSON such as an object.</summary>
    public readonly struct LdValue : IEquatable<LdValue>
    {
        private readonly object _value;

        private LdValue(object value)
        {
            _value = value;
        }

        public static LdValue Null => default;

        public static LdValue Of(bool value) => new LdValue(value);

        public static LdValue Of(int value) => new LdValue((double)value);

        public static LdValue Of(string value) => value == null ? Null : new LdValue(value);

        /// <summary>A value from its JSON text, such as an object.</summary>
        public static LdValue Parse(string json) => new LdValue(Newtonsoft.Json.Linq.JToken.Parse(json));

        public bool AsBool => _value is bool b && b;

        /// <summary>
        /// A number or string given to Parse is held as a parsed JSON token, not as a double or
        /// string, so AsInt gives 0 and AsString null for it here, unlike the SDK, which reads the
        /// number or string.
        /// </summary>
        public int AsInt => _value is double d ? (int)d : 0;

        public string AsString => _value as string;

        public string ToJsonString()
        {
            if (_value is double d)
            {
                return d == Math.Floor(d) && Math.Abs(d) < 1e15
                    ? ((long)d).ToString(CultureInfo.InvariantCulture)
                    : d.ToString("R", CultureInfo.InvariantCulture);
            }

            return JsonConvert.SerializeObject(_value);
        }

        /// <summary>
        /// Values from Parse compare by reference here, so two parses of the same JSON object
        /// differ, unlike the SDK, which compares arrays and objects by content.
        /// </summary>
        public bool Equals(LdValue other) => Equals(_value, other._value);

        public override bool Equals(object obj) => obj is LdValue other && Equals(other);

        public override int GetHashCode() => _value == null ? 0 : _value.GetHashCode();

        public override string ToString() => ToJsonString();
    }

    public sealed class User
    {
        internal User(UserBuilder builder)
        {
            Key = builder.KeyValue;
            Anonymous = builder.AnonymousValue;
            Name = builder.NameValue;
            FirstName = builder.FirstNameValue;
            LastName = builder.LastNameValue;
            Email = builder.EmailValue;
            Custom = new Dictionary<string, LdValue>(builder.CustomValues);
        }

        public string Key { get; }

        public bool Anonymous { get; }

        public string Name { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }

        public IReadOnlyDictionary<string, LdValue> Custom { get; }

        public static UserBuilder Builder(string key)
        {
            return new UserBuilder(key);
        }
    }

    public sealed class UserBuilder
    {
        internal readonly Dictionary<string, LdValue> CustomValues = new Dictionary<string, LdValue>();

        internal UserBuilder(string key)
        {
            KeyValue = key ?? throw new ArgumentNullException(nameof(key));
        }

        internal string KeyValue { get; }
        internal bool AnonymousValue { get; private set; }
        internal string NameValue { get; private set; }
        internal string FirstNameValue { get; private set; }
        internal string LastNameValue { get; private set; }
        internal string EmailValue { get; private set; }

        public UserBuilder Anonymous(bool anonymous)
        {
            AnonymousValue = anonymous;
            return this;
        }

        public UserBuilder Name(string name)
        {
            NameValue = name;
            return this;
        }

        public UserBuilder FirstName(string firstName)
        {
            FirstNameValue = firstName;
            return this;
        }

        public UserBuilder LastName(string lastName)
        {
            LastNameValue = lastName;
            return this;
        }

        public UserBuilder Email(string email)
        {
            EmailValue = email;
            return this;
        }

        public UserBuilder Custom(string name, int value)
        {
            CustomValues[name] = LdValue.Of(value);
            return this;
        }

        public UserBuilder Custom(string name, string value)
        {
            CustomValues[name] = LdValue.Of(value);
            return this;
        }

        public User Build()
        {
            return new User(this);
        }
    }
}
