namespace netstd ThriftToWebService.Services.Example

struct Work {
    1: i32 num1,
    2: i32 num2,
    3: string op
}

service Calculator {
    i32 add(1: i32 num1, 2: i32 num2),
    i32 calculate(1: Work work)
}
